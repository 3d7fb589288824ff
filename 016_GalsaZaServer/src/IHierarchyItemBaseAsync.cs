using System;

namespace GalsaZa.Server
{
	/// <summary>
	/// Represents basic parameters for a resource.
	/// </summary>
	public interface IHierarchyItemBaseAsync
	{
		/// <summary>
		/// Represents the name of this resource.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Represents the path of this resource.
		/// </summary>
		string Path { get; }

		/// <summary>
		/// Represents the last modified date of this resource.
		/// </summary>
		DateTime Modified { get; }

		/// <summary>
		/// Represents the creation date of this resource.
		/// </summary>
		DateTime Created { get; }
	}
}
