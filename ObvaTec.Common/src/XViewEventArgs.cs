using System;

namespace ObvaTec.Common
{
    /// <summary>
    /// Event arguments that carry a result object from a view (e.g. the cropped image).
    /// </summary>
    public class XViewEventArgs : EventArgs
    {
        public XViewEventArgs(object castObject)
        {
            CastObject = castObject;
        }

        public object CastObject { get; private set; }
    }
}
