/*
 * Base control for submittal section editors. It holds the section being edited in Doc and the
 * application settings, and lets subclasses raise DocUpdated when they change that section. SetDoc
 * must run before the editor works on a section, and subclasses override it to build their views
 * from the new doc.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator
{
    public class BaseDocEditor : UserControl
    {
        /// <summary>
        /// Carries the section that changed to DocUpdated listeners.
        /// </summary>
        public class SectionUpdatedEventArgs : EventArgs
        {
            public BaseSubmittalSection Section { get; set; }

            public SectionUpdatedEventArgs(BaseSubmittalSection section)
            {
                Section = section;
            }

        }

        public delegate void DocUpdatedEventHandler(object sender, SectionUpdatedEventArgs e);

        public event DocUpdatedEventHandler DocUpdated;

        /// <summary>
        /// Set only by SetDoc in this class, so it is null until SetDoc is called; it is also
        /// passed as the sender of DocUpdated.
        /// </summary>
        public BaseSubmittalSection Doc;

        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        protected IXRARIX.Project.ApplicationSettings settings;

        public BaseDocEditor()
        {
            InitializeComponent();
        }

        public BaseDocEditor(IXRARIX.Project.ApplicationSettings settings)
        {
            InitializeComponent();
            this.settings = settings;
        }

        public virtual void SetDoc(BaseSubmittalSection doc)
        {
            this.Doc = doc;
        }

        /// <summary>
        /// Brings the editor into view in the column that hosts it.
        /// </summary>
        public virtual void ShowPreview()
        {
            Visible = true;
            BringToFront();
        }

        public virtual void OnDocUpdated(SectionUpdatedEventArgs e)
        {
            // Handlers receive the edited section as sender rather than this control. Nothing
            // happens when no handler is attached.
            DocUpdated?.Invoke(this.Doc, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

    }
}
