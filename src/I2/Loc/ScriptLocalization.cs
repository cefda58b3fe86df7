/*
 * Exposes fixed translation terms as static properties; each property reads its term through Get
 * on every access, so the text follows the current language.
 */
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string coin { get { return Get ("coin"); } } 
		public static string freeCoin { get { return Get ("freeCoin"); } } 
		public static string removeAdTitle { get { return Get ("removeAdTitle"); } } 
		public static string appName { get { return Get ("appName"); } } 
		public static string push1 { get { return Get ("push1"); } } 
		public static string reviewClose { get { return Get ("reviewClose"); } } 
		public static string reviewDesc { get { return Get ("reviewDesc"); } } 
		public static string reviewFeedback { get { return Get ("reviewFeedback"); } } 
		public static string reviewRate { get { return Get ("reviewRate"); } } 
		public static string reviewTitle { get { return Get ("reviewTitle"); } } 
		/// <summary>
		/// Passes every argument unchanged to LocalizationManager.GetTranslation; the properties
		/// use the defaults, so they get right-to-left fixing, no parameters and no language
		/// override.
		/// </summary>
		public static string Get( string Term, bool FixForRTL=true, int maxLineLengthForRTL=0, bool ignoreRTLnumbers=true, bool applyParameters =false, GameObject localParametersRoot=null, string overrideLanguage=null )
		{	return LocalizationManager.GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage); }
	}
}
