/*
 * Declares integer-coded enums: access permissions and hole types use single-bit values that
 * combine bitwise. eAllHoles is all five hole bits, 1+2+4+8+16 = 31. FieldType values are plain
 * codes, not flags.
 */
using System;

namespace ToolboxConfiguration
{
	[Flags]
	public enum AccessType
	{
		eAllowEditContent = 1,
		eAllowConfigureToolbox = 2,
		eAllowAddParts = 4,
		eAllowConfigureSmartFasteners = 8,
		eAllowConfigureSettings = 16,
		eAllowConfigureProperties = 32,
		eAllowEditFavorites = 64,
		eAllowConfigNameEdit = 128,
		eAllow3dExperienceSave = 256,
	}

	public enum FieldType
	{
		Text = 129,
		Integer = 3,
		Boolean = 11,
		Double = 5,
		Autonumber = 6,
	}

	public enum HoleType
	{
		eInvalidHoleType = 0,
		eCounterbore = 1,
		eCountersink = 2,
		eStraightHole = 4,
		eTappedHole = 8,
		eTaperTappedHole = 16,
		eAllHoles = 31,
	}
}
