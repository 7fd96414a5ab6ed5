using System;

namespace MibeRio.LDBIM.Import
{
	/// <summary>
	/// Flag values can be combined, for example 0x400|2 for selected and locked.
	/// </summary>
	[System.Flags]
	public enum rvecObjectMode
	{
		None = 0,
		CalculateDesignationAutomatically = 1,
		obmLocked = 2,
		obmInactive = 4,
		uiStatusSelected = 0x400,
		uiStatusExpanded = 0x800,
		uiStatusTreeExpanded = 0x1000,
	}

	public enum UnitType
	{
		None = 0,
		mmLength = 1,
		Area = 2,
		Speed = 4,
		Weight = 8,
		/// <summary>
		/// Value 17 is not a single bit, so this enum must not be combined like flags: 17 overlaps
		/// mmLength|mLength.
		/// </summary>
		mLength = 16, //This Unit goes instead of the mmLength
		kNForce = 17, //"Load", N per Lenth, e.g. kN per m
		UnitLess = 32,
        inchLength = 64, //This Unit goes instead of the mmLength
        feetLength = 128, //This Unit goes instead of the mmLength
    }

	public enum CADSources
	{
		None = 0,
		Revit = 1,
		Inventor = 2,
		LIFTdesigner = 3,
		Revit2013 = 4,
		Revit2014 = 5,
		Revit2015 = 6,
		Revit2016 = 7,
		Revit2017 = 8,
        Revit2018 = 9,
        Revit2019 = 10,
		RevitUnknown = 9998,
		UnknownUnknown = 9999
	}

	public enum EmbedParameterTypes
	{
		None = 0,
		FeedLength = 1,
		CmLength = 2,
		String = 3,
		Boolean = 4,
		Text = 5,
		Number = 6,
		MmLength = 7
	}

	public enum ImportFormat
	{
		DWG,
		IMAGE,
		GBXML,
		Inventor
	}

	public enum mcfsAddOrUpdateResults
	{
		Error, Found, AddedNew
	}

	public enum xtceaiDocumentType
	{
		None = 0,
		SimpleEaxDocument = 1,
		/// <summary>
		/// Values are out of sequence, so the numbers must stay as they are for stored data to keep
		/// meaning the same type.
		/// </summary>
		FullEaxDocument = 4,
		ldBIMDocument = 2,
	}

	public enum ImperialRounding
	{
		Default = 0,
		R1 = 1,
		R1_2 = 2,
		R1_4 = 3,
		R1_8 = 4,
		R1_16 = 5,
		R1_32 = 6,
		R1_64 = 7,
		R1_128 = 8,
		R1_256 = 9,
	}
}
