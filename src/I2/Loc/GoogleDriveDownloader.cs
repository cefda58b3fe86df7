#if EPPLUS
using OfficeOpenXml;
#endif

#if UNITY_EDITOR
using UnityEditor;
#endif

#if UNITY_6000_0_OR_NEWER || UNITY_2021_4_9
    using UnityWebRequest = UnityEngine.Networking.UnityWebRequest;
#endif

namespace I2.Loc
{
	public enum eTransTag_Input
	{
		Any,
		PC,
		Touch,
		VR,
		XBox,
		PS4,
		Controller
	};

    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }
}
