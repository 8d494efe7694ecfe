namespace GalveDex
{
    partial class UserControlDebugIO
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkedListBoxIO = new System.Windows.Forms.CheckedListBox();
            this.flowLayoutPanelIO = new System.Windows.Forms.FlowLayoutPanel();
            this.timerPoll = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // checkedListBoxIO
            // 
            this.checkedListBoxIO.CheckOnClick = true;
            this.checkedListBoxIO.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkedListBoxIO.Name = "checkedListBoxIO";
            this.checkedListBoxIO.Size = new System.Drawing.Size(120, 500);
            this.checkedListBoxIO.TabIndex = 0;
            this.checkedListBoxIO.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxIO_ItemCheck);
            // 
            // flowLayoutPanelIO
            // 
            this.flowLayoutPanelIO.AutoScroll = true;
            this.flowLayoutPanelIO.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelIO.Name = "flowLayoutPanelIO";
            this.flowLayoutPanelIO.TabIndex = 1;
            // 
            // timerPoll
            // 
            this.timerPoll.Enabled = true;
            this.timerPoll.Interval = 500;
            this.timerPoll.Tick += new System.EventHandler(this.timerPoll_Tick);
            // 
            // UserControlDebugIO
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanelIO);
            this.Controls.Add(this.checkedListBoxIO);
            this.Name = "UserControlDebugIO";
            this.Size = new System.Drawing.Size(700, 500);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListBoxIO;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelIO;
        private System.Windows.Forms.Timer timerPoll;
    }
}
