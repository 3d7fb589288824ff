/*
 * Decides whether a license XML string may be used, and throws an exception when it may not.
 * CheckLicense parses the text and runs three checks: an RSA signature over the Data element, an
 * optional expiration date, and an issue-date window compared with Engine.LinkerTimestamp. It runs
 * them only when the text changes or an hour has passed. The results are kept in static fields
 * that every call reads. CheckLibExpired also stores the cutoff date that the obsolescence message
 * quotes.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Security.Cryptography;
using System.Web;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	/// Verifies license signature.
	/// </summary>
	internal class LicenseValidator
	{
		/// <summary>
		/// Generates the crypto service provider based on the license file.
		/// </summary>
		/// <returns>
		/// The RSACryptoServiceProvider object with public key values specified.
		/// </returns>
		private static mRSACryptoServiceProvider GetProvider()
		{
			// Builds the verifier from a public exponent and modulus embedded here, so only a
			// signature made with the matching private key passes CheckValid.
			mRSACryptoServiceProvider provider = new mRSACryptoServiceProvider();
			System.Security.Cryptography.RSAParameters parameter = new System.Security.Cryptography.RSAParameters();
			parameter.Exponent = Convert.FromBase64String("AQAB");
			parameter.Modulus = Convert.FromBase64String("wcNRNBwSLzpEJS6kXUbE0nqrrOQIQ26sAgWf3v88EQgXLTHY7Byb2WmV51VLrTTROeYEoSbTOfaFikTzf6J2+eqpPrI1ZwkbSyz5aRhNweGgGrmsR0xXXFlVJrBIn0h2f3XNrKgZCYG3M7hYU3zPSUfIZKmNT3FUOJMTTcS+ZRE=");
			provider.ImportParameters(parameter);
			return provider;
		}

		private static string product;
		private static string type;
		private static string strIssueDate;

		private static bool CheckValid(XmlDocument xmlDocLicense)
		{
			string strData;
			string strSignature;
			try
			{
				// A missing element makes SelectSingleNode return null, and the exception that
				// follows becomes the parse error below. The signature covers the Data element's
				// full outer XML, tags included.
				strData = xmlDocLicense.SelectSingleNode("//Data").OuterXml;
				strSignature = xmlDocLicense.SelectSingleNode("//Signature").InnerText;
				product = xmlDocLicense.SelectSingleNode("//Product").InnerText.Trim();
				type = xmlDocLicense.SelectSingleNode("//Type").InnerText.Trim();
			}
			catch
			{
				throw new Exception("Failed to parse license xml.");
			}

			if (product != "GalsaZa WebDAV Server .Net v2")
			{
				throw new Exception("Incorrect product license.");
			}

			mRSACryptoServiceProvider provider = GetProvider();
			try
			{
				// Hashes the UTF-16 bytes of the Data markup with SHA-1. A malformed base64
				// signature throws here and ends as false instead of an error.
				return provider.VerifyData(System.Text.Encoding.Unicode.GetBytes(strData), new mSHA1CryptoServiceProvider(), Convert.FromBase64String(strSignature));
			}
			catch
			{}
			return false;
		}
		private static bool CheckExpired(XmlDocument xmlDocLicense)
		{
			XmlNode xmlExpirationDate = xmlDocLicense.SelectSingleNode("//ExpirationDate");
			if (xmlExpirationDate != null)
			{
				string strExpirationDate = xmlExpirationDate.InnerText.Trim();
				DateTime dtExpirationDate;
				try
				{
					// Empty text means no expiry, and a missing element also counts as not
					// expired. Dates are read with US culture, so the month comes before the day.
					dtExpirationDate = strExpirationDate == "" ? DateTime.MaxValue : DateTime.Parse(strExpirationDate, new CultureInfo("en-US"));
				}
				catch
				{
					throw new Exception("Failed to parse expiration date from license xml.");
				}
				return dtExpirationDate < DateTime.Now;
			}
			return false;
		}

		private static bool CheckLibExpired(XmlDocument xmlDocLicense)
		{
			XmlNode xmlDllTypeExpirationDate = xmlDocLicense.SelectSingleNode("//IssueDate");
			if (xmlDllTypeExpirationDate != null)
			{
				strIssueDate = xmlDllTypeExpirationDate.InnerText.Trim();
				DateTime dtDllTypeExpirationDate;
				try
				{
					dtDllTypeExpirationDate = strIssueDate == "" ? DateTime.MaxValue : DateTime.Parse(strIssueDate, new CultureInfo("en-US"));
				}
				catch
				{
					throw new Exception("Failed to parse issue date from license xml.");
				}
				// The cutoff is the issue date plus one year and one day. Because the test uses
				// <=, a build whose timestamp equals the cutoff already counts as obsolete.
				issuedBefore = dtDllTypeExpirationDate.AddYears(1).AddDays(1);
				return issuedBefore <= Engine.LinkerTimestamp;
			}
			return false;
		}

		private static DateTime lastCheckTime = DateTime.MinValue;
		private static string lic = null;
		private static bool isValid = false;
		private static bool isExpired = true;
		private static bool isDllExpired = true;
		private static DateTime issuedBefore = DateTime.MinValue;


		/// <summary>
		/// Check if license is valid and throws Exception if not.
		/// </summary>
		/// <param name="license">License to validate.</param>
		internal static void CheckLicense(string license)
		{
			// lastCheckTime starts at MinValue and lic at null, so the first call always parses.
			// Later calls reuse the cached flags for up to an hour unless a different license
			// string arrives.
			if (lastCheckTime.AddHours(1) < DateTime.Now || license != lic)
			{
				XmlDocument xmlDocLicense = new XmlDocument();
				// Keeping whitespace makes the Data OuterXml match the signed text byte for byte.
				// Normalised whitespace would change the hashed bytes and fail verification.
				xmlDocLicense.PreserveWhitespace = true;
				try
				{
					xmlDocLicense.LoadXml(license);
				}
				catch (XmlException)
				{
					throw new Exception("Failed to parse license xml.");
				}

				// If any check throws, lic and lastCheckTime stay as they were, so the next call
				// parses again instead of trusting partial results.
				isValid = CheckValid(xmlDocLicense);
				isExpired = CheckExpired(xmlDocLicense);
				isDllExpired = CheckLibExpired(xmlDocLicense);
				lic = license;
				lastCheckTime = DateTime.Now;
			}
			// Failures are reported in this order, so a license with a bad signature is never
			// reported as expired or obsolete.
			if (!isValid)
			{
				throw new Exception("Invalid license signature.");
			}
			if (isExpired)
			{
				throw new Exception("License expired.");
			}
			if (isDllExpired)
			{
				throw new Exception(string.Format("The license is obsolete. Your license works with updates issued before {0}. For more information about license upgrade please visit http://www.licensing-vendor.example/pricing/upgrade", issuedBefore.ToString("D", new CultureInfo("en-us")), HttpUtility.UrlEncode(product), HttpUtility.UrlEncode(type), HttpUtility.UrlEncode(strIssueDate)));
			}
		}
	}
}
