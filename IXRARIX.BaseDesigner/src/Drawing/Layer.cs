using System;
using System.Collections.Generic;
using System.Drawing;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A named drawing layer in a tree of layers. Mode says whether its entities are shown and
    /// editable, ColorMode whether they take the layer's colour. With ParentModeLock /
    /// ParentColorLock set the layer follows its parent's mode / colour. A viewport's copy of a
    /// design-wide layer keeps that layer's ID in GlobalID (-1 when unlinked).
    /// </summary>
    public class Layer
    {
        public enum Modes
        {
            ByLayer,
            Editable,
            Locked,
            Hidden,
        }

        public enum ColorModes
        {
            ByEntity,
            ByLayer,
        }

        private Modes mode;
        private ColorModes colormode;
        private Color color;
        private int globalID = -1;
        private List<Layer> Children;

        public Layer(int id, string name, Color? color, ColorModes colorMode, Modes mode, bool isSystemLayer = false, int globalID = -1)
            : this(id, Guid.NewGuid(), name, color, colorMode, mode, isSystemLayer, globalID) { }

        public Layer(int id, Guid guid, string name, Color? color, ColorModes colorMode, Modes mode, bool isSystemLayer, int globalID)
        {
            ID = id;
            Guid = guid;
            Name = name;
            this.color = color ?? Color.Black;
            this.colormode = colorMode;
            this.mode = mode;
            IsSystemLayer = isSystemLayer;
            this.globalID = globalID;
            Children = new List<Layer>();
        }

        private Layer()
        {
            Children = new List<Layer>();
        }

        /// <summary>
        /// Raised with this layer when its mode, colour or colour mode is set to a new value.
        /// </summary>
        public event EventHandler<Layer> LayerChanged;

        public int ID { get; set; }

        public Guid Guid { get; set; }

        public string Name { get; set; }

        public bool IsSystemLayer { get; set; }

        public Layer Parent { get; set; }

        public bool ParentModeLock { get; set; }

        public bool ParentColorLock { get; set; }

        public int GlobalID { get => globalID; set => globalID = value; }

        public Modes Mode
        {
            get => ParentModeLock && Parent != null ? Parent.Mode : mode;
            set
            {
                if (mode == value) return;
                mode = value;
                LayerChanged?.Invoke(this, this);
            }
        }

        public ColorModes ColorMode
        {
            get => ParentColorLock && Parent != null ? Parent.ColorMode : colormode;
            set
            {
                if (colormode == value) return;
                colormode = value;
                LayerChanged?.Invoke(this, this);
            }
        }

        public Color Color
        {
            get => ParentColorLock && Parent != null ? Parent.Color : color;
            set
            {
                if (color == value) return;
                color = value;
                LayerChanged?.Invoke(this, this);
            }
        }

        public List<Layer> GetChildren => Children ??= new List<Layer>();

        public bool HasChildren => Children != null && Children.Count > 0;

        /// <summary>
        /// The names from the top of the tree down to this layer, joined by " > ".
        /// </summary>
        /// <summary>
        /// The path of names from the root layer, unless an import set the name it was read under.
        /// </summary>
        public string FullName
        {
            get => fullName ?? (Parent == null ? Name : Parent.FullName + " > " + Name);
            set => fullName = value;
        }
        private string fullName;

        public void AddChild(Layer child)
        {
            if (child == null) return;
            if (!GetChildren.Contains(child))
                GetChildren.Add(child);
            child.Parent = this;
        }

        /// <summary>
        /// Adds a child read back from a saved file, keeping its own settings.
        /// </summary>
        public void AddChildFromDeserialization(Layer child) => AddChild(child);

        public void AddChildren(IEnumerable<Layer> children)
        {
            if (children == null) return;
            foreach (var child in children)
                AddChild(child);
        }

        public void RemoveChild(Layer child) => Children?.Remove(child);

        public void RemoveChildren(IEnumerable<Layer> children)
        {
            if (children == null || Children == null) return;
            foreach (var child in children)
                Children.Remove(child);
        }

        /// <summary>
        /// Takes over the display settings of another layer; raises LayerChanged once when asked
        /// to and something changed.
        /// </summary>
        public void MatchLayerSettings(Layer other, bool raiseChanged = true)
        {
            if (other == null) return;
            bool changed = mode != other.mode || colormode != other.colormode || color != other.color
                || ParentModeLock != other.ParentModeLock || ParentColorLock != other.ParentColorLock || Name != other.Name;
            mode = other.mode;
            colormode = other.colormode;
            color = other.color;
            ParentModeLock = other.ParentModeLock;
            ParentColorLock = other.ParentColorLock;
            Name = other.Name;
            if (changed && raiseChanged)
                LayerChanged?.Invoke(this, this);
        }

        /// <summary>
        /// Same name and kind, under parents that match the same way up to the top.
        /// </summary>
        public bool SameNameAndParent(Layer other)
        {
            if (other == null || other.Name != Name || other.IsSystemLayer != IsSystemLayer) return false;
            if (Parent == null || other.Parent == null) return Parent == null && other.Parent == null;
            return Parent.SameNameAndParent(other.Parent);
        }

        public override string ToString() => Name;
    }
}
