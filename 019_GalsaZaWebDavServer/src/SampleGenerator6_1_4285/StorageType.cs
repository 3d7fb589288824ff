/*
 * Lists three storage choices numbered 0 to 2, with Db as the zero and default value.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4285{
	public enum StorageType{
		Db, Ntfs, Blank
	}
}
