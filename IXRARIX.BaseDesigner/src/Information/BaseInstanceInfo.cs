/*
 * Builds descriptive wrapper objects for selected drawing entities and models the tree of product
 * connections. The static GetInfo tests an entity as a product insert, then a connection wire,
 * zone outline, phase entity, product-group boundary, room, keynote or closed polyline, and
 * finally as connection text. It returns the matching BaseInstanceInfo subclass, or null. Each
 * wrapper keeps the source entity in Ent and forwards layer and product reads and writes to it.
 * ConnectionNode links a product insert to its wire, its parent and its children, and GetInfo
 * reads these nodes to pick a product's connection and resolve cross-connect targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Project;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Products;
using static IXRARIX.BaseDesigner.Project.ProductGroupManager;

namespace IXRARIX.BaseDesigner.Information
{
  /// <summary>
  /// The base constructor reuses the wrapped entity's ID, so the wrapper and its entity share one
  /// ID.
  /// </summary>
  public abstract class BaseInstanceInfo : Entity
  {
    /// <summary>
    /// The wrapped entity. Layer has no backing field and always reads and writes through this
    /// reference.
    /// </summary>
    public Entity Ent;

    public BaseInstanceInfo(Entity ent)
      : base(ent.ID)
    {
      Ent = ent;
      // This goes through the Layer setter, which writes to Ent, so Ent must be assigned first or
      // the setter would dereference null.
      Layer = ent.Layer;
      Guid = ent.Guid;
    }

    /// <summary>
    /// ClosedLineInfo declares its own browsable Color that forwards to its polyline.
    /// </summary>
    [Browsable(false)]
    public Color Color { get; set; }

    [Browsable(true)]
    [Editor("combo", "layers")]
    [Category("Display")]
    public int Layer
    {
      get 
      { 
        return Ent.Layer; 
      }
      set
      {
        Ent.Layer = value;
      }
    }

    [Browsable(true)]
    [DisplayName("Product")]
    [Category("Product")]
    [Editor("combo", "products")]
    public virtual int ProductID
    {
      get 
      { 
        return GetProduct(); 
      }
      set 
      { 
        SetProduct(value); 
      }
    }

    public abstract int GetProduct();
    public abstract int SetProduct(int id);

    public Entity GetEntity()
    {
      return Ent;
    }

    /// <summary>
    /// Move, Scale, Rotate and Mirror are overridden to do nothing, so transforming the wrapper
    /// leaves the wrapped entity unchanged.
    /// </summary>
    public override void Move(Vector3 distance)
    {
    }

    public override void Scale(Vector3 basepoint, double xScale, double yScale)
    {
    }

    public override void Rotate(Vector3 rotateAbout, double degreeAngle)
    {
    }

    public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
    {
    }

    #region Static functions

    /// <summary>
    /// The lookups are staged: connect is looked up only when no product instance exists, and zone,
    /// phase and boundary only when neither exists. The branches below then give precedence to
    /// product, connection, zone, phase, boundary, room and polyline. Any case that does not return
    /// falls through to the Text check at the end.
    /// </summary>
    public static BaseInstanceInfo GetInfo(IXRARIX.Project.Project project, EntityManager.EntityManager mgr, int drawingID, Entity ent)
    {
      Entity connect = null;
      Zone zone = null;
      Phase phase = null;
      Room room = ent as Room;
      GroupBoundary gb = null;
      Entity productInsert = mgr.GetProductInstance(ent.ID);
      if (productInsert == null) connect = mgr.GetConnectionEnt(ent.ID);


      if ((productInsert == null) && (connect == null))
      {
        zone = project.ZoneManager.GetZoneFromOutline(ent, drawingID);
        if (zone == null) phase = project.PhaseManager.GetEntityPhase(ent, drawingID);
        // Matches a boundary on this drawing whose text entity or bound entity is ent.
        if (phase == null) gb = project.ProdGroupManager.Boundaries.FirstOrDefault(x => x.DrawID == drawingID && (x.TextEntID == ent.ID || x.BoundEntID == ent.ID));
      }

      if (productInsert != null)
      {
        ProductInsert product = productInsert as ProductInsert;

        Product p = project.ProductSchedule.GetProduct(product.ProductID);

        // The display ID for this entity on this drawing is passed to every product info
        // constructor below.
        int id = project.DisplayIDManager.GetID(drawingID, ent.ID);

        InstanceInfo info = null;

        // A symbol group match wins over every product property check. Here p is null checked,
        // like the branches below.
        SymbolGroup group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(product.ProductID);
        // The first match wins. A product with both relay and panel properties becomes
        // RelayInstanceInfo. The tilt test needs no schedule product, so Tilt -0.8 (absolute value
        // 0.8 > 0.5) gives LuminaireInstanceInfo even when p is null.
        if (group != null)
        {
          if (p != null && p.IsDCHub())
            info = new DCHUBInstanceInfo(drawingID, product, id, group);
          else
            info = new SymbolGroupInstanceInfo(drawingID, product, id, group);
        }
        else if (p != null && p.HasRelayProperty())
          info = new RelayInstanceInfo(drawingID, product, id);
        else if (p != null && p.HasPanelProperty())
          info = new PanelInstanceInfo(drawingID, product, id);
        else if (Math.Abs(product.Tilt) > 0.5)
          info = new LuminaireInstanceInfo(drawingID, product, id);
        else if (p != null && p.GetProperty<RadioProperties>() != null)
          info = new RadioInstanceInfo(drawingID, product, id);
        else if (p != null && p.IsNetworkLevel())
          info = new NetworkDeviceInstanceInfo(drawingID, product, id);
        else
          info = new InstanceInfo(drawingID, product, id);


        // The connection that uses the default wire type is preferred. Example: connections [A
        // type 3, B type 7] with default wire ID 7 picks B, and with default 9 it falls back to A.
        // If there is no default wire type, Node stays unset and isConnected is not set.
        List<ConnectionNode> connections = project.Connections.FindAllProductConnections(productInsert.ID, drawingID);
        if (connections != null && connections.Count > 0)
        {
          Product wireProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
          if (wireProd != null)
          {
            foreach (var connection in connections)
            {
              if (connection.WireTypeID == wireProd.ID)
              {
                info.Node = connection;
                break;
              }
            }

            if (info.Node == null)
            {
              info.Node = connections[0];
            }

            info.ConnectionID = info.Node.ID;
            info.isConnected = true;
          }
        }

        // Zones are synced with the drawing's entities on every product lookup, before the
        // product's zone is read.
        project.ZoneManager.SyncZonesAndEntities(drawingID);
        info.InZones = project.ZoneManager.GetProductZone(product, drawingID);
        return info;
      }
      else if (connect != null)
      {
        // Only Spline connections produce an info here. Other connection entities fall through to
        // the Text check.
        if (connect != null && connect is Spline)
        {
          Spline wire = (Spline)connect;
          ConnectionNode node = project.Connections.FindConnectionByID(wire.ConnectionID);

          if (node != null && wire.Knots != null)
          {
            // A negative WireID marks a node created without its own wire, and such a spline is
            // shown as a cross-connect. At least two knots are needed because Knots[1] is read
            // below.
            if (node.WireID < 0)
            {
              if (wire.Knots.Length >= 2)
              {
                CrossConnectInstanceInfo crossInfo = new CrossConnectInstanceInfo(wire);
                crossInfo.Node = node;
                crossInfo.SetConnectedNames(project.ProductSchedule);
                // If this wire is the one attached to the node, just use the parent ID, otherwise
                // find the attached process.
                if (drawingID != node.DrawingID ||
                  (wire.Knots[1].X != node.Product.Basepoint.X || wire.Knots[1].Y != node.Product.Basepoint.Y))
                {
                  // Knot 1 is compared to the node product's basepoint by exact X and Y equality.
                  crossInfo.CrossConnection = new DrawingEntity(node.DrawingID, node.Product);
                }
                else
                {
                  if (node.Parent != null)
                    crossInfo.CrossConnection = new DrawingEntity(node.Parent.DrawingID, node.Parent.Product);
                  else
                    crossInfo.CrossConnection = new DrawingEntity(-1, -1);
                }
                // A cross-connect spline with fewer than two knots does not return here and falls
                // through to the Text check.
                return crossInfo;
              }
            }
            else
            {
              // A node that owns a wire is described as an ordinary wire.
              WireInstanceInfo wireInfo = new WireInstanceInfo(wire);
              wireInfo.Node = node;
              wireInfo.SetConnectedNames(project.ProductSchedule);
              return wireInfo;
            }
          }
        }
      }
      else if (zone != null)
      {
        ZoneInstanceInfo z = new ZoneInstanceInfo(ent);
        z.SetZone(zone);
        return z;
      }
      else if (phase != null)
      {
        PhaseInstanceInfo z = new PhaseInstanceInfo(ent);
        z.SetPhase(phase);
        return z;
      }
      else if (gb != null)
      {
        // gb.DrawID equals drawingID because of the filter used when gb was found.
        BaseDesignerData d = IXRARIX.Project.Project.Instance.GetDrawingData(gb.DrawID);
        if (d != null && d.EntMgr != null)
        {
          Entity boundEnt = d.EntMgr.GetEntity(gb.BoundEntID);
          Text line = d.EntMgr.GetEntity(gb.TextEntID) as Text;
          
          // The bound entity must resolve and the text entity must be a Text; otherwise the lookup
          // falls through to the Text check.
          if (boundEnt != null && line != null)
          {
            return new ProdGroupInstanceInfo(gb.DrawID, gb, boundEnt, line);
          }
        }
      }
      else if (room != null)
      {
        // The user's RF setting chooses between the RF and the plain room wrapper.
        if (IXRARIX.Project.Project.Instance.settings.User.EnableRFFeatures)
        {
          RfRoomInstanceInfo i = new RfRoomInstanceInfo(drawingID, ent);
          i.SetRoom(room);
          return i;
        }
        else
        {
          RoomInstanceInfo i = new RoomInstanceInfo(drawingID, ent);
          i.SetRoom(room);
          return i;
        }
      }
      else
      {
        ComboLeader keynote = ent as ComboLeader;
        if (keynote != null)
        {
          return new KeynoteInfo(keynote);
        }
        else if (ent is Polyline)
        {
          Polyline l = ent as Polyline;
          // Only closed, non-self-crossing polylines qualify. With RF features on, an area that
          // has RF properties becomes RFAreaInfo before the RevisionCloud and Hatch exclusions are
          // tested.
          if (l.Closed && l.IsSelfCrossing() == false)
          {
            if (IXRARIX.Project.Project.Instance.settings.User.EnableRFFeatures)
            {
              RadioFrequency.AreaProperties p = IXRARIX.Project.Project.Instance.RFProperties.GetAreaProperties(drawingID, ent.ID);
              if (p != null) return new RFAreaInfo(drawingID, ent);
            }
            if (l is RevisionCloud) return null;
            if (l is Hatch) return null;

            return new ClosedLineInfo(l);
          }
        }
      }

      // Reached by every case above that did not return, including an entity that matched an
      // earlier category but could not be resolved.
      Text text = ent as Text;
      if(text != null )
      {
        // Only text that carries a positive connection ID is tied to a connection.
        if (text.ConnectionID > 0)
        {
          ConnectionNode node = project.Connections.FindConnectionByID(text.ConnectionID);
          if (node != null)
          {
            ConnectionNodeJump jump = node as ConnectionNodeJump;
            if (jump != null)
            {
              // The flag is true for the jump's start text and false for its end text. Text that
              // matches neither falls through to the final null.
              if (text.ID == jump.StartTextID.EntityID)
                return new JumpConnectTextInstanceInfo(jump, text, true);
              else if (text.ID == jump.EndTextID.EntityID)
                return new JumpConnectTextInstanceInfo(jump, text, false);
            }
            else
            {
              // Find the Spline that is associated with this connection node
              Spline wire = null;
              EntityManager.EntityManager entMgr = null;
              // Entities of a node on another drawing are searched in that drawing's entity
              // manager.
              if (node.DrawingID == drawingID)
              {
                entMgr = mgr;
              }
              else
              {
                BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(node.DrawingID);
                if (data != null)
                {
                  entMgr = data.EntMgr;
                }
              }

              if (entMgr != null)
              {
                var ents = entMgr.GetEntitiesByConnectionID(text.ConnectionID);
                if (ents != null)
                {
                  // When several splines share the connection ID, the last one listed is used.
                  foreach (var e in ents)
                  {
                    Spline spline = e as Spline;
                    if (spline != null)
                      wire = spline;
                  }
                }

                // The same cross-connect rule as for a selected spline: no own wire and at least
                // two knots.
                if (wire != null && wire.Knots != null && node.WireID < 0 && wire.Knots.Length >= 2)
                {
                  CrossConnectTextInstanceInfo info = new CrossConnectTextInstanceInfo(drawingID, text);
                  // If this wire is the one attached to the node, just use the parent ID, otherwise
                  // find the attached process.
                  if (drawingID != node.DrawingID ||
                    (wire.Knots[1].X != node.Product.Basepoint.X || wire.Knots[1].Y != node.Product.Basepoint.Y))
                  {
                    info.CrossConnection = new DrawingEntity(node.DrawingID, node.Product);
                  }
                  else
                  {
                    if (node.Parent != null)
                      info.CrossConnection = new DrawingEntity(node.Parent.DrawingID, node.Parent.Product);
                    else
                      info.CrossConnection = new DrawingEntity(-1, -1);
                  }
                  return info;
                }
              }
              // A non-jump node that does not qualify as a cross-connect ends the lookup with
              // null.
              return null;
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// All or nothing: if any entity yields no info, the whole result is null. For example, if the
    /// second of three entities yields null, the call returns null rather than a one-element array.
    /// An empty collection yields an empty array.
    /// </summary>
    public static BaseInstanceInfo[] GetInfo(IXRARIX.Project.Project project, EntityManager.EntityManager mgr, int drawingID, ICollection<Entity> ents)
    {
      List<BaseInstanceInfo> all = new List<BaseInstanceInfo>();

      foreach (Entity id in ents)
      {
        BaseInstanceInfo info = BaseInstanceInfo.GetInfo(project, mgr, drawingID, id);
        if (info != null)
        {
          all.Add(info);
        }
        else
        {
          return null;
        }
      }

      return all.ToArray();
    }

    #endregion

    /// <summary>
    /// Returns the named attribute, creating it with an empty value if it is missing. Existing and
    /// new attributes are both set to invisible.
    /// </summary>
    internal BlockAttribute AssociateAttributeWithProperty(ProductInsert ent, string attributeName)
    {
      if (ent.Attributes.ContainsKey(attributeName))
      {
        BlockAttribute attribute = ent.Attributes[attributeName];
        attribute.Visible = false;
        return attribute;
      }
      else
      {
        BlockAttribute attribute = ent.AddAttribute(attributeName, "", 1);
        attribute.Visible = false;
        return attribute;
      }
    }

  }

  public class ClosedLineInfo : BaseInstanceInfo
  {
    private Polyline aLine;
    
    public ClosedLineInfo(Polyline ent) : base(ent)
    {
      aLine = ent;
    }

    [DisplayName("Area")]
    [Category("Area")]
    public double Area
    {
      get
      {
        // Returns 0 for an open polyline. GetInfo only wraps closed ones, but Closed is read again
        // on each access.
        if (aLine.Closed)
        {
          return aLine.PolygonArea();
        }
        return 0;
      }
    }

    [Browsable(true)]
    [DisplayName("Line Style")]
    [Category("Display")]
    public LineStyle LineStyle
    {
      get
      {
        return aLine.Style;
      }
      set
      {
        if (aLine != null)
        {
          aLine.Style = value;
        }
      }
    }


    [Browsable(true)]
    [DisplayName("Fill Style")]
    [Category("Display")]
    public FillStyle Fill
    {
      get
      {
        return aLine.Fill;
      }
      set
      {
        if (aLine != null)
        {
          aLine.Fill = value;
        }
      }
    }

    [Browsable(true)]
    [DisplayName("Color")]
    [Category("Display")]
    public virtual Color Color
    {
      get
      {
        return aLine.Color;
      }
      set
      {
        aLine.Color = value;
      }
    }

    [Browsable(false)]
    [DisplayName("Product")]
    [Editor("combo", "products")]
    [Category("Line")]
    public override int ProductID
    {
      get
      {
        return GetProduct();
      }
      set
      {
        SetProduct(value);
      }
    }

    public override int GetProduct()
    {
      // -1 means no product, both when reading and when setting.
      return -1;
    }

    public override int SetProduct(int id)
    {
      return -1;
    }
  }

  /// <summary>
  /// A node in the connection tree. Equality and hash code use ID alone.
  /// </summary>
  public class ConnectionNode : IEquatable<ConnectionNode>
  {
    public int ID;
    public Guid Guid;
    public ProductInsert Product;
    public int DrawingID;
    /// <summary>
    /// The ID of the wire entity, or -1 when the node has no wire of its own.
    /// </summary>
    public int WireID;

    /// <summary>
    /// -1 for a root node.
    /// </summary>
    public int ParentID { get; set; } = -1;
    public double UserDistanceToParent;
    public ConnectionNode Parent;
    /// <summary>
    /// Every constructor sets this to 1, and nothing in this class checks it when children are
    /// added.
    /// </summary>
    public int MaxChildren;
    public int ChildNumber;
    public List<ConnectionNode> Children;
    public int WireTypeID;

    /// <summary>
    /// pLine must not be null. The wire gets this node's ID as its ConnectionID, so the link goes
    /// both ways. ChildNumber is computed from the parent's current Children list; this node is not
    /// added to that list here.
    /// </summary>
    public ConnectionNode(
      int id,
      ConnectionNode parent,
      ProductInsert product,
      Polyline pLine,
      int drawingID,
      int wireProductID)
    {
      ID = id;
      Guid = Guid.NewGuid();
      Parent = parent;
      Product = product;
      WireID = pLine.ID;
      pLine.ConnectionID = ID;
      DrawingID = drawingID;
      WireTypeID = wireProductID;
      Children = new List<ConnectionNode>();
      MaxChildren = 1;
      DetermineChildNumber(parent);
      if (parent != null)
      {
        ParentID = parent.ID;
      }
    }

    public ConnectionNode(int id, ConnectionNode parent, ProductInsert product, Spline spline, int drawingID, int wireProductID)
    {
      ID = id;
      Guid = Guid.NewGuid();
      Parent = parent;
      if (parent != null)
      {
        ParentID = parent.ID;        
      }
      Product = product;
      // A null spline is allowed and leaves the node wireless (WireID -1).
      if (spline != null)
      {
        WireID = spline.ID;
        spline.ConnectionID = ID;
      }
      else
      {
        WireID = -1;
      }
      DrawingID = drawingID;
      WireTypeID = wireProductID;

      Children = new List<ConnectionNode>();
      MaxChildren = 1;
      DetermineChildNumber(parent);
    }

    /// <summary>
    /// Creates a node without a wire.
    /// </summary>
    public ConnectionNode(int id, ConnectionNode parent, ProductInsert product, int drawingID, int wireProductID)
    {
      ID = id;
      Guid = Guid.NewGuid();
      Parent = parent;
      Product = product;
      WireID = -1;
      WireTypeID = wireProductID;
      DrawingID = drawingID;
      Children = new List<ConnectionNode>();
      MaxChildren = 1;
      DetermineChildNumber(parent);
      if (parent != null)
      {
        ParentID = parent.ID;
      }      
    }

    /// <summary>
    /// The parent is copied without its children. The copy, not the original node (this), is then
    /// added to that parent copy's Children.
    /// </summary>
    public virtual ConnectionNode DeepCopy(bool copyChildren = true)
    {
      // Uses the internal constructor, so ParentID stays -1 unless a parent exists.
      ConnectionNode c = new ConnectionNode();
      c.ID = ID;
      c.Guid = Guid;
      if (Parent != null)
      {
        // The parent is copied with copyChildren false, and that copy copies its own parent the
        // same way. Example: for A→B→C, C.DeepCopy() gives C' whose parent B' has Children [C'],
        // and whose grandparent A' has Children [B']. Siblings are not copied.
        c.Parent = Parent.DeepCopy(false);
        c.Parent.Children.Add(c);
        if (Parent != null)
        {
          c.ParentID = Parent.ID;
        }
      }      
      if (Product != null)
      {
        c.Product = (ProductInsert)Product.DeepCopy();
      }
      c.WireID = WireID;
      c.DrawingID = DrawingID;
      c.WireTypeID = WireTypeID;
      c.Children = new List<ConnectionNode>();
      c.MaxChildren = MaxChildren;
      c.ChildNumber = ChildNumber;
      if (Children != null & copyChildren)
      {
        foreach (var child in Children)
        {
          // Each child copy builds its own copy of its ancestors through its Parent, so a child
          // copy's Parent is a separate object, not c.
          c.Children.Add(child.DeepCopy());
        }
      }
      return c;
    }

    /// <summary>
    /// Used by DeepCopy. It only creates an empty Children list.
    /// </summary>
    internal ConnectionNode()
    {
      Children = new List<ConnectionNode>();
    }

    public bool HasChildren
    {
      get { return Children.Count() > 0; }
    }

    /// <summary>
    /// Gives the horizontal distance plus the height difference, not a straight 3D distance.
    /// Example: v1 (0,0,0) and v2 (3,4,2) give 5 + 2 = 7. Returns -1 without a parent or product.
    /// When the two nodes are on different drawings, a side on a symbol-group drawing uses its
    /// group insert's connection location instead.
    /// </summary>
    public double LinearDistance
    {
      get
      {
        if (Parent != null && Product != null)
        {
          Vector3 v2 = Parent.Product.GetConnectionLoc();
          Vector3 v1 = Product.GetConnectionLoc();

          // If we are connected to something on a different drawing then 
          // we ned to use the actual location of the symbol group as the
          // connection point for this device
          if (DrawingID != Parent.DrawingID)
          {
            if(IXRARIX.Project.Project.Instance.GetDrawingData(DrawingID).KindOfDesigner == Project.BaseDesignerData.Kind.SymbolGroup)
            {
              var groupDe = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(DrawingID);
              if (groupDe.HasValue)
              {
                var pI = IXRARIX.Project.Project.Instance.GetDrawingData(groupDe.Value.DrawingID).EntMgr.GetEntity(groupDe.Value.EntityID) as ProductInsert;
                if (pI != null)
                {
                  v1 = pI.GetConnectionLoc();
                }
              }
            }
            if (IXRARIX.Project.Project.Instance.GetDrawingData(Parent.DrawingID).KindOfDesigner == Project.BaseDesignerData.Kind.SymbolGroup)
            {
              var groupDe = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(Parent.DrawingID);
              if (groupDe.HasValue)
              {
                var pI = IXRARIX.Project.Project.Instance.GetDrawingData(groupDe.Value.DrawingID).EntMgr.GetEntity(groupDe.Value.EntityID) as ProductInsert;
                if (pI != null)
                {
                  v2 = pI.GetConnectionLoc();
                }
              }
            }
          }

          double linearDis = Vector3.Distance(new Vector3(v2.X, v2.Y, 0), new Vector3(v1.X, v1.Y, 0));
          // Equal to the absolute difference of the Z values.
          double heightDis = Vector3.Distance(new Vector3(0, 0, v2.Z), new Vector3(0, 0, v1.Z));

          return linearDis + heightDis;
        }
        return -1;
      }
    }

    /// <summary>
    /// Drops the wire link (WireID -1) and assigns a new Guid. The Children lists of the old and
    /// new parent are not changed here.
    /// </summary>
    internal void ReParentNode(ConnectionNode newParent)
    {
      Parent = newParent;
      WireID = -1;
      ParentID = newParent.ID;
      Guid = Guid.NewGuid();
    }

    /// <summary>
    /// Like ReParentNode, but keeps the current WireID.
    /// </summary>
    internal void ReParentNodeLeaveWire(ConnectionNode newParent)
    {
      Parent = newParent;
      ParentID = newParent.ID;
      Guid = Guid.NewGuid();
    }

    /// <summary>
    /// Adopts the wire and writes this node's ID back to it as its ConnectionID.
    /// </summary>
    internal void ReParentNode(ConnectionNode newParent, Spline wire)
    {
      Parent = newParent;
      WireID = wire.ID;
      wire.ConnectionID = this.ID;
      ParentID = newParent.ID;
      Guid = Guid.NewGuid();
    }

    internal void ReParentNode(ConnectionNode newParent, Polyline wire)
    {
      Parent = newParent;
      WireID = wire.ID;
      wire.ConnectionID = this.ID;
      ParentID = newParent.ID;
      Guid = Guid.NewGuid();
    }

    internal int GetChildCountForWireType(int wireType)
    {
      int ans = 0;
      foreach (var child in Children)
      {
        if (child.WireTypeID == wireType)
          ans++;
      }
      return ans;
    }

    /// <summary>
    /// True once a child's wire type differs from the first child's. Example: types [2, 2, 5]
    /// return true at 5. A negative value means no type seen yet.
    /// </summary>
    internal bool HasMultipleWireTypesInChildren()
    {
      int wireType = -1;
      foreach (var child in Children)
      {
        if (wireType < 0)
          wireType = child.WireTypeID;
        else if (child.WireTypeID != wireType)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Compares each child with this node's own wire type, unlike the sibling-only check above.
    /// </summary>
    public bool HasChildWithDifferentWireType()
    {
      foreach (var child in Children)
      {
        if (child.WireTypeID != this.WireTypeID)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Picks the lowest free number from 1 upward among siblings. Examples: {1,2,4} gives 3,
    /// {1,2,3} gives 4, and {2,3} gives 1. A root node gets 0.
    /// </summary>
    internal void DetermineChildNumber(ConnectionNode parent)
    {
      if (parent != null)
      {
        var children = parent.Children;
        if (children.Count == 0)
        {
          ChildNumber = 1; // Children should start at 1
          return;
        }

        HashSet<int> existingChildNumbers = new HashSet<int>();
        foreach (var child in children)
        {
          // This node is skipped by ID so that recomputing for a node already in the list does not
          // block its own number.
          if (child.ID != this.ID)
            existingChildNumbers.Add(child.ChildNumber);
        }

        // If set is empty we can safely return 1
        if (existingChildNumbers.Count == 0)
        {
          ChildNumber = 1;
          return;
        }

        // Try to find the next non-conflunctin number in the list of existing children.
        var sortedNums = from x in existingChildNumbers orderby x ascending select x;

        int[] sortedList = sortedNums.ToArray();

        // By definition if the first child is not 1 then we return 1
        if (sortedList[0] != 1)
        {
          ChildNumber = 1;
          return;
        }

        // If we made it all the way to the end we return the last element
        for (int i = 0; i < sortedList.Length - 1; i++)
        {
          // Find gap, return first value in list + 1
          if (sortedList[i + 1] - sortedList[i] > 1)
          {
            ChildNumber = sortedList[i] + 1;
            return;
          }
        }

        // If we get here we just go to the last element in the list +1
        ChildNumber = sortedList[sortedList.Length - 1] + 1;
      }
      else
      {
        ChildNumber = 0;
      }
    }

    /// <summary>
    /// Adds one count per descendant, or that child's NetworkSize when its product has connectivity
    /// properties, over the whole subtree. This node itself is not counted. Example: two leaf
    /// children, one with NetworkSize 4 and one without, add 5.
    /// </summary>
    public void TotalLeafs(ref int count)
    {
      foreach (var child in Children)
      {
        int ammount = 1;
        if (child.Product != null)
        {
          Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(child.Product.ProductID);
          if (p != null)
          {
            ConnectivityProperties prop = p.GetProperty<ConnectivityProperties>();
            if (prop != null)
            {
              ammount = prop.NetworkSize;
            }
          }
        }
        count += ammount;

        child.TotalLeafs(ref count);
      }
    }

    /// <summary>
    /// Returns all descendants in depth-first pre-order, without this node.
    /// </summary>
    public List<ConnectionNode> GetAllChildren()
    {
      List<ConnectionNode> children = new List<ConnectionNode>();

      foreach (var child in Children)
      {
        GetAllChildrenWalk(child, ref children);
      }

      return children;
    }

    private void GetAllChildrenWalk(ConnectionNode node, ref List<ConnectionNode> children)
    {
      if (node != null)
      {
        children.Add(node);
        foreach (var child in node.Children)
        {
          GetAllChildrenWalk(child, ref children);
        }
      }
    }

    public bool Equals(ConnectionNode other)
    {
      if (other == null)
        return false;

      if (other.ID != ID)
        return false;

      return true;
    }

    public override int GetHashCode()
    {
      // Consistent with Equals, which compares only ID.
      return ID;
    }    
  }
}
