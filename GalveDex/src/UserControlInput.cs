/*
 * Shows one device I/O object in a property grid, under a coloured caption that holds the object's
 * ToString text. The public constructor takes an input and uses light pink. Subclasses pass any
 * IOBase and their own colour through the protected constructor. AggiornaControllo re-reads both
 * the caption and the grid.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalveDex
{
    public class UserControlInput : UserControl
    {
        private DEcu.IOBase input;
        private PropertyGrid propertyGrid1;
        private Label label1;
        private IContainer components = null;

        public UserControlInput( DEcu.Input _inp) : this(_inp, Color.LightPink)
        {
        }

        /// <summary>The same view of an output or a motor, with its own label colour.</summary>
        protected UserControlInput(DEcu.IOBase _inp, Color colore)
        {
            input = _inp;
            InitializeComponent();
            label1.BackColor = colore;
            // The name becomes the runtime type name, so subclasses get their own name.
            Name = GetType().Name;
            propertyGrid1.SelectedObject = input;
            // This must follow InitializeComponent, because it writes to label1 and propertyGrid1.
            AggiornaControllo();

        }
        public void AggiornaControllo() 
         {
            label1.Text = input.ToString();
            propertyGrid1.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.propertyGrid1 = new PropertyGrid();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new Point(3, 26);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new Size(151, 119);
            this.propertyGrid1.TabIndex = 4;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // label1
            // 
            this.label1.BackColor = Color.LightPink;
            this.label1.Location = new Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(151, 23);
            this.label1.TabIndex = 5;
            this.label1.Text = "label1";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // UserControlInput
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.propertyGrid1);
            this.Name = "UserControlInput";
            this.Size = new Size(157, 148);
            this.ResumeLayout(false);
        }
    }
}
