using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Modeless editor of one face material (currentAppName): a material combo and one input
    /// control a property. Each change is stored and applied to the render window at once.
    /// </summary>
    public class frmFaceMatEdit : Form
    {
        public string currentAppName;
        private string currentMaterial;
        private readonly ComboBox cboMaterial = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly FlowLayoutPanel pnlInputs = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false };

        public frmFaceMatEdit()
        {
            Text = "Face Material";
            Width = 360;
            Height = 480;
            Controls.Add(pnlInputs);
            Controls.Add(cboMaterial);
            cboMaterial.Items.AddRange(OpenGLDesigner.GetAllMaterials().Cast<object>().ToArray());
            cboMaterial.SelectedIndexChanged += (s, e) =>
            {
                string mat = cboMaterial.SelectedItem as string;
                if (mat != null && mat != currentMaterial)
                {
                    OpenGLDesigner.UpdateFaceMaterial(currentAppName, mat, OpenGLDesigner.GetAllDefaultPropValues(mat));
                    SetInputsForMaterial(mat);
                }
            };
            FormClosed += (s, e) =>
            {
                foreach (IFMPropInput input in pnlInputs.Controls.OfType<IFMPropInput>())
                    input.Deref();
            };
        }

        /// <summary>
        /// Shows the inputs of the material's properties, each starting at the stored value (the
        /// default when none is stored).
        /// </summary>
        public void SetInputsForMaterial(string material)
        {
            currentMaterial = material;
            if (!Equals(cboMaterial.SelectedItem, material) && cboMaterial.Items.Contains(material))
                cboMaterial.SelectedItem = material;
            pnlInputs.Controls.Clear();
            List<FMProp> props = OpenGLDesigner.GetProps(material) ?? new List<FMProp>();
            foreach (FMProp prop in props)
            {
                object value = OpenGLDesigner.GetPropValue(currentAppName, prop.name) ?? prop.defValue;
                if (prop.GetInputControl(this, value) is Control control)
                    pnlInputs.Controls.Add(control);
            }
        }

        /// <summary>
        /// Stores one property value and re-applies the material.
        /// </summary>
        public void UpdateValue(FMProp prop, object value)
        {
            Dictionary<string, object> values = OpenGLDesigner.GetAllPropValues(currentAppName)
                ?? OpenGLDesigner.GetAllDefaultPropValues(currentMaterial) ?? new Dictionary<string, object>();
            values[prop.name] = value;
            OpenGLDesigner.UpdateFaceMaterial(currentAppName, currentMaterial, values);
        }
    }
}
