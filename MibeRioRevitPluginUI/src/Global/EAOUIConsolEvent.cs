/*
 * Turns a browser console message into a typed event. Parse drops the marker text and splits the
 * rest on '|' into four fields, which are read by position: target, id, action and success flag.
 * The private constructor fills in neutral defaults, and the extension method lets callers write
 * e.Parse() on the CefSharp console event arguments.
 */
using CefSharp;

namespace MibeRio.Revit.Plugin.UI.Global
{
    public class EAOUIConsolEvent
    {
        public static EAOUIConsolEvent Parse(ConsoleMessageEventArgs evt)
        {
            // Replace removes the marker wherever it occurs, not only at the start. For example,
            // "<marker>site|abc|create|true" becomes ["site","abc","create","true"]. A message
            // with fewer than four fields throws IndexOutOfRangeException at the first missing
            // index.
            string[] args = evt.Message.Replace("dpeaorvtevt|", "").Split('|');
            EAOUIConsolEvent ret = new EAOUIConsolEvent();
            // Matching ignores case because the text is lowered first. Any word that isn't listed
            // maps to Unknown rather than failing.
            switch (args[0].ToLower())
            {
                case "site":
                    ret.Target = EventTarget.Site;
                    break;

                case "building":
                    ret.Target = EventTarget.Building;
                    break;

                case "elevator":
                    ret.Target = EventTarget.Elevator;
                    break;

                case "user":
                    ret.Target = EventTarget.User;
                    break;

                default:
                    ret.Target = EventTarget.Unknown;
                    break;
            }

            // The id is kept as raw text, and an empty field gives an empty string.
            ret.Id = args[1];

            switch (args[2].ToLower())
            {
                case "create":
                    ret.Action = EventAction.Create;
                    break;

                case "update":
                    ret.Action = EventAction.Update;
                    break;

                case "logged_out":
                    ret.Action = EventAction.LoggedOut;
                    break;

                default:
                    ret.Action = EventAction.Unknown;
                    break;
            }

            // Only the text "true", in any case, counts as success. "1", "yes" or an empty field
            // all give false.
            ret.Success = args[3].ToLower().Equals("true");
            return ret;
        }
        public EventAction Action { get; set; }
        public string Id { get; set; }
        public bool Success { get; set; }
        public EventTarget Target { get; set; }
        /// <summary>
        /// Parse uses these values as a baseline and then overwrites every one of them.
        /// </summary>
        private EAOUIConsolEvent()
        {
            Id = string.Empty;
            Target = EventTarget.Unknown;
            Action = EventAction.Unknown;
            Success = false;
        }
    }

    internal static class EAOUIConsolEventExtension
    {
        public static EAOUIConsolEvent Parse(this ConsoleMessageEventArgs evt) => EAOUIConsolEvent.Parse(evt);
    }
}
