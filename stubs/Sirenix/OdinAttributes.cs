// Stand-in for the Odin Inspector attributes: editor-only decorations, so they only hold their arguments.
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info)
        {
            Message = message;
            InfoMessageType = infoMessageType;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public string OnBeginListElementGUI { get; set; }
        /// <summary>
        /// Only the two element-GUI callback names exist here; Odin's attribute also carries many
        /// other list settings.
        /// </summary>
        public string OnEndListElementGUI { get; set; }
    }
}
