/*
 * Toggles whether device addresses are shown, on every layout and symbol group designer. The
 * active designer's ShowDeviceAddress flag is flipped, its address entities are rebuilt, and they
 * are swapped back into the OpenGL scene before a redraw. The new flag is then copied in parallel
 * to each other designer's entity manager, which rebuilds its own address entities without any
 * scene calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleDeviceAddressVisibility : baseOpenGLCommand
    {
        public ToggleDeviceAddressVisibility(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = "ToggleDeviceAddressVisibility";
            _shortcutKey = "tl";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE DEVICE ADDRESS";

        }

        /// <summary>
        /// Delegates to the manager, passing its own product list, and returns the address entities
        /// the manager produced.
        /// </summary>
        public List<Entity> AddDeviceAddress(EntityManager mgr)
        {
            var prod = mgr.Products;
            return mgr.AddDeviceAddress(prod);
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            designer.EntManager.ShowDeviceAddress = !designer.EntManager.ShowDeviceAddress;

            var entities = AddDeviceAddress(designer.EntManager);
            // Removing and then re-adding the same list replaces the scene copies with the rebuilt
            // entities.
            OGdesigner.SceneRemove(entities);
            OGdesigner.SceneAdd(entities, true);
            OGdesigner.Draw();
            selectedEntities.Clear();
            // Each iteration works on a different designer's entity manager; the current designer
            // is skipped because it was already updated above.
            Parallel.ForEach(Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), data =>
            {
                if (data.ID != designer.DesignerID)
                {
                    data.EntMgr.ShowDeviceAddress = designer.EntManager.ShowDeviceAddress;
                    AddDeviceAddress(data.EntMgr);
                }
            });

            RaiseCommandStatusChanged(StatusTypes.Instruction, string.Format("Toggled Device Adress visibility"));
            return true;
        }

        /// <summary>
        /// Gives each addressless product in the layout designers an address made from its Guid
        /// text. The product's schedule entry decides the kind: IsnLightAir is tested first and
        /// uses the first 4 characters as a wireless endpoint, while IsnLight uses the first 8 as a
        /// wired endpoint. For example, a Guid starting "3f2a9c10-" becomes "3f2a" or "3f2a9c10".
        /// Products with no schedule entry or no ConnectivityProperties are left unchanged.
        /// </summary>
        private void FakeIDs()
        {
            foreach (BaseDesignerData bdd in Project.Project.Instance.GetLayoutDesignerData())
            {
                foreach (var pr in bdd.EntMgr.Products)
                {
                    if (!pr.HasAddress)
                    {
                        var product = Project.Project.Instance.ProductSchedule.GetProduct(pr.ProductID);
                        if (product != null)
                        {
                            var conn = product.GetProperty<ConnectivityProperties>();
                            if (conn != null)
                            {
                                if (conn.IsnLightAir)
                                {
                                    pr.SetAddress(new DeviceAddress(pr.Guid.ToString().Substring(0, 4), DeviceAddress.AddressKind.WirelessEndpoint));
                                }
                                else if (conn.IsnLight)
                                {
                                    pr.SetAddress(new DeviceAddress(pr.Guid.ToString().Substring(0, 8), DeviceAddress.AddressKind.WiredEndpoint));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
