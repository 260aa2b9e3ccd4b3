/*
 * Creates face materials and records each parameter in the renderer-side material data, keyed by
 * the constructor parameter's name, so FromData can rebuild an equal material from that record.
 * Each derived constructor first calls the base constructor, which passes the application name and
 * kind string to Module1.FaceMaterial_New. It then stores every parameter both in its field and
 * through Keep. FromData switches on the kind string and reads the same keys back, so kind strings
 * and parameter names must match in both places. Renaming a parameter changes its key, and
 * FromData then falls back to a default.
 */
using System.Collections.Generic;
using Display.Entities.Data;
using Display.Math;
using SelmeVex.FaceMaterials;

namespace Display.FaceMaterials
{
    /// <summary>
    /// Each material hands the renderer its name, kind and parameters (by field name) when it is
    /// made; FromData makes the material back from what the renderer kept.
    /// </summary>
    public abstract partial class FaceMaterial
    {
        /// <summary>
        /// The kind string given here is the value FromData later switches on.
        /// </summary>
        internal unsafe FaceMaterial(string appName, string kind) : base(Module1.FaceMaterial_New(new MaterialData { AppName = appName, Kind = kind }))
        {
            this.appName = appName;
        }

        /// <summary>
        /// Called only from derived constructor bodies, which run after the base constructor call,
        /// so m_Instance is already set. Storing under an existing name replaces the earlier value.
        /// </summary>
        internal unsafe void Keep(string name, object value)
        {
            // Colours and vectors are stored as their native structs because FromData casts them
            // back as those native types; storing the managed type would make those casts throw.
            if (value is ColorRGBA c) value = c.ToNative();
            if (value is Vector3 v) value = v.m_Instance;
            m_Instance->Data.Values[name] = value;
        }

        internal static FaceMaterial FromData(MaterialData d)
        {
            Dictionary<string, object> v = d.Values;
            // A missing key gives 0. A stored value that is not a boxed float, such as a double,
            // makes the cast throw InvalidCastException.
            float F(string n) => v.TryGetValue(n, out object o) ? (float)o : 0f;
            ColorRGBA C(string n)
            {
                SelmeVex.AB_Attributes.Color c = v.TryGetValue(n, out object o) ? (SelmeVex.AB_Attributes.Color)o : default(SelmeVex.AB_Attributes.Color);
                // Reverses ToNative. Example: stored r=1 and g=0.50196 come back as 255 and 128. A
                // missing key gives a colour with every channel 0.
                return new ColorRGBA((int)System.Math.Round(c.r * 255), (int)System.Math.Round(c.g * 255), (int)System.Math.Round(c.b * 255), (int)System.Math.Round(c.a * 255));
            }
            // A missing string gives an empty string, the same empty normal-map name that the
            // shorter FM_Texture constructor stores.
            string S(string n) => v.TryGetValue(n, out object o) ? (string)o : "";
            switch (d.Kind)
            {
                case "Basic": return new FM_Basic(d.AppName, F("shininess"));
                case "Checker": return new FM_Checker(d.AppName, C("color1"), C("color2"), F("scale"), F("shininess"));
                case "Granite": return new FM_Granite(d.AppName, C("color"), F("scale"), F("noiseScale"), F("shininess"));
                case "Marble": return new FM_Marble(d.AppName, C("color"), C("veinColor"), F("scale"), F("shininess"));
                case "Texture": return new FM_Texture(d.AppName, S("fileName_Color"), S("fileName_Normal"), F("scale"), F("shininess"));
                case "Wood":
                    // noiseScale is a vector, so it is read as the native Vector3 and wrapped in a
                    // new managed Vector3.
                    SelmeVex.AB_Math.Vector3 n = v.TryGetValue("noiseScale", out object o) ? (SelmeVex.AB_Math.Vector3)o : default(SelmeVex.AB_Math.Vector3);
                    return new FM_Wood(d.AppName, C("lightColor"), C("darkColor"), F("scale"), F("ringFreq"), F("lightGrains"), F("darkGrains"),
                                       F("grainThreshold"), new Vector3(n), F("noisiness"), F("grainScale"), F("shininess"));
                // An unknown kind gives null, so callers must check the result.
                default: return null;
            }
        }
    }

    public partial class FM_Basic
    {
        public FM_Basic(string appName, float shininess) : base(appName, "Basic")
        {
            // The assignment expression sets the field and also passes its value on, so the field
            // and the renderer record hold the same value.
            Keep(nameof(shininess), this.shininess = shininess);
        }
    }

    public partial class FM_Checker
    {
        public FM_Checker(string appName, ColorRGBA color1, ColorRGBA color2, float scale, float shininess) : base(appName, "Checker")
        {
            Keep(nameof(color1), this.color1 = color1);
            Keep(nameof(color2), this.color2 = color2);
            Keep(nameof(scale), this.scale = scale);
            Keep(nameof(shininess), this.shininess = shininess);
        }
    }

    public partial class FM_Granite
    {
        public FM_Granite(string appName, ColorRGBA color, float scale, float noiseScale, float shininess) : base(appName, "Granite")
        {
            Keep(nameof(color), this.color = color);
            Keep(nameof(scale), this.scale = scale);
            Keep(nameof(noiseScale), this.noiseScale = noiseScale);
            Keep(nameof(shininess), this.shininess = shininess);
        }
    }

    public partial class FM_Marble
    {
        public FM_Marble(string appName, ColorRGBA color, ColorRGBA veinColor, float scale, float shininess) : base(appName, "Marble")
        {
            Keep(nameof(color), this.color = color);
            Keep(nameof(veinColor), this.veinColor = veinColor);
            Keep(nameof(scale), this.scale = scale);
            Keep(nameof(shininess), this.shininess = shininess);
        }
    }

    public partial class FM_Texture
    {
        /// <summary>
        /// Stores an empty normal-map name, which FromData reads back the same way.
        /// </summary>
        public FM_Texture(string appName, string fileName_Color, float scale, float shininess) : this(appName, fileName_Color, "", scale, shininess)
        {
        }

        public FM_Texture(string appName, string fileName_Color, string fileName_Normal, float scale, float shininess) : base(appName, "Texture")
        {
            Keep(nameof(fileName_Color), this.fileName_Color = fileName_Color);
            Keep(nameof(fileName_Normal), this.fileName_Normal = fileName_Normal);
            Keep(nameof(scale), this.scale = scale);
            Keep(nameof(shininess), this.shininess = shininess);
        }
    }

    public partial class FM_Wood
    {
        public FM_Wood(string appName, ColorRGBA lightColor, ColorRGBA darkColor, float scale, float ringFreq, float lightGrains, float darkGrains,
                       float grainThreshold, Vector3 noiseScale, float noisiness, float grainScale, float shininess) : base(appName, "Wood")
        {
            Keep(nameof(lightColor), this.lightColor = lightColor);
            Keep(nameof(darkColor), this.darkColor = darkColor);
            Keep(nameof(scale), this.scale = scale);
            Keep(nameof(ringFreq), this.ringFreq = ringFreq);
            Keep(nameof(lightGrains), this.lightGrains = lightGrains);
            Keep(nameof(darkGrains), this.darkGrains = darkGrains);
            Keep(nameof(grainThreshold), this.grainThreshold = grainThreshold);
            // Keep stores the vector as its native struct.
            Keep(nameof(noiseScale), this.noiseScale = noiseScale);
            Keep(nameof(noisiness), this.noisiness = noisiness);
            Keep(nameof(grainScale), this.grainScale = grainScale);
            Keep(nameof(shininess), this.shininess = shininess);
        }
    }
}
