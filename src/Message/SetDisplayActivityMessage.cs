/*
 * Immutable message for the messenger that carries a display id, an activity text and a text
 * color. MainForm registers for it and, on the UI thread, writes the text and color into the
 * Current Activity cell of the row for that id.
 */
namespace Privifen.Vanguard.VFC3000Updater.Message
{
    using System.Drawing;
    using GalaSoft.MvvmLight.Messaging;

    public sealed class SetDisplayActivityMessage : MessageBase
    {
        private readonly string _currentActivity;

        private readonly Color _foreColor;

        private readonly int _displayId;

        public string CurrentActivity 
        {
            get { return this._currentActivity; }
        }

        public Color ForeColor
        {
            get { return this._foreColor; }
        }

        public int DisplayId
        {
            get { return this._displayId; }
        }

        public SetDisplayActivityMessage(string currentActivity, Color foreColor, int displayId)
        {
            this._currentActivity = currentActivity;
            this._foreColor = foreColor;
            this._displayId = displayId;
        }
    }
}
