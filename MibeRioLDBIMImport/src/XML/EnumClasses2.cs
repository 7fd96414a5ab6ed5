using System;
using System.Linq;

namespace MibeRio.LDBIM.Import.XML
{
	[Serializable]
	public enum RevitStructuralType
	{
		NonStructural = 0, //  Structural definition for non structural types of objects.
		Beam = 1, // Structural definition for beam type elements.
		Brace = 2, // Structural definition for brace type elements.
		Column = 3, // Structural definition for column type elements.
		Footing = 4, // Structural definition for footing type elements.
		UnknownFraming = 5, // Structural definition for unknown framing types of objects.
	}

	/// <summary>
	/// State flags of a family instance created from a CAD file
	/// </summary>
	[Serializable]
	[Flags]
	public enum CADFileInstanceStates
	{
		/// <summary>
		/// -1 sets every bit, so a HasFlag test on it is true for any flag. It must be checked for
		/// by equality first.
		/// </summary>
		NotYetDetermined = -1,
		None = 0,
		FamilyInstanceNoMoreAvailable = 1,
		EaxCompNoMoreAvailable = 2,
	}

	/// <summary>
	/// State flags of a CAD file. In the beginning all CADFileStates are not determined
	/// </summary>
	[Serializable]
	[Flags]
	public enum CADFileStates
	{
		/// <summary>
		/// Here 0 is the undetermined state, unlike CADFileInstanceStates, where it means None.
		/// </summary>
		NotYetDetermined = 0,
		FamilyDefintionNoMoreAvailable = 1,
		DeleteCadFullFilenameFromDiskAfterLoad = 2,
		CadFileNotExisting = 4,
	}
}
