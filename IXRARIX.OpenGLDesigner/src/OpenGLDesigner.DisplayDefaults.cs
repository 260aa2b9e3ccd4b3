/*
 * Holds display defaults as static fields: background, pick and selection colors, aperture size,
 * page settings, display flags and two string-keyed tables. Because every field is static, a
 * change made through one OpenGLDesigner instance is seen by all of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IXRARIX.CADImportExport;
using IXRARIX.BaseDesigner;


using Display;
using Display.Entities;
using Display.Entities.Data;
using Display.Math;

using Newtonsoft.Json;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : BaseDesigner.BaseDesigner
    {
        /// <summary>
        /// Two-level map, an outer string key to an inner map of string keys to untyped values; it
        /// starts empty.
        /// </summary>
        static Dictionary<string, Dictionary<string, object>> FMPropValues = new Dictionary<string, Dictionary<string, object>>();
        static Dictionary<string, string> FMMaterialValues = new Dictionary<string, string>();

        static ColorRGBA backgroundColor = new ColorRGBA(255, 255, 255);
        static Int32 apertureSize = 21;
        private static ColorRGBA pickPointColor = new ColorRGBA(255, 0, 0);
        static ColorRGBA selectionColor = new ColorRGBA(255, 255, 0);
        static bool isPage = false;
        /// <summary>
        /// Page width 48 and height 36, held as a Vector2.
        /// </summary>
        static Vector2 pageSize = new Vector2(48, 36);
        static bool mouseDisplay = false;
        static bool selectionWindowDisplay = false;
        static bool perspective = false;

        public static bool FlatShadedArrows = false;
    }
}
