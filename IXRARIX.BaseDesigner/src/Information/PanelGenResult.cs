/*
 * Holds one result with a ResultTypes value, a short and a full message, and optional drawing
 * entities; the constructor sets every field except Failed.
 */
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Information
{
    public class PanelGenResult
    {
        public enum ResultTypes
        {
            Succeeded,
            Failed,
            Warning
        }

        public ResultTypes ResultType;
        /// <summary>
        /// Stays false, even when ResultType is Failed, until assigned directly.
        /// </summary>
        public bool Failed;
        public List<DrawingEntity> ZoomTo;
        public string Message;
        public string ShortMessage;

        public PanelGenResult(ResultTypes messageType, string shortMessage, string message, List<DrawingEntity> zoomTo = null)
        {
            this.ResultType = messageType;
            this.ShortMessage = shortMessage;
            this.Message = message;
            // ZoomTo is null, not an empty list, when no entities are passed.
            this.ZoomTo = zoomTo;
        }
    }
}
