namespace CalbeVel.InfoSources.Base.Design
{
    partial class InfoSourceOwnedListDesignerControl
    {
        private global::System.ComponentModel.IContainer components = null;

        private global::System.Windows.Forms.Panel pnlMain;
        private global::System.Windows.Forms.ListView lvItems;
        private global::System.Windows.Forms.ColumnHeader colItemName;
        private global::System.Windows.Forms.ColumnHeader colItemTitle;
        private global::System.Windows.Forms.Panel pnlButtons;
        private global::System.Windows.Forms.Panel pnlLeft;
        private global::System.Windows.Forms.Button btnItemDown;
        private global::System.Windows.Forms.Button btnItemUp;
        private global::System.Windows.Forms.ImageList imageList;
        private global::System.Windows.Forms.Panel pnlCaption;
        private global::System.Windows.Forms.Label lblCaption;
        private global::System.Windows.Forms.MenuStrip menu;
        private global::System.Windows.Forms.ToolStripMenuItem miAdd;
        private global::System.Windows.Forms.ToolStripMenuItem miRemove;
        private global::System.Windows.Forms.ToolStripMenuItem miMore;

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
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(InfoSourceOwnedListDesignerControl));
            this.pnlMain = new global::System.Windows.Forms.Panel();
            this.lvItems = new global::System.Windows.Forms.ListView();
            this.colItemName = new global::System.Windows.Forms.ColumnHeader();
            this.colItemTitle = new global::System.Windows.Forms.ColumnHeader();
            this.pnlButtons = new global::System.Windows.Forms.Panel();
            this.menu = new global::System.Windows.Forms.MenuStrip();
            this.miAdd = new global::System.Windows.Forms.ToolStripMenuItem();
            this.miRemove = new global::System.Windows.Forms.ToolStripMenuItem();
            this.miMore = new global::System.Windows.Forms.ToolStripMenuItem();
            this.pnlLeft = new global::System.Windows.Forms.Panel();
            this.btnItemDown = new global::System.Windows.Forms.Button();
            this.imageList = new global::System.Windows.Forms.ImageList(this.components);
            this.btnItemUp = new global::System.Windows.Forms.Button();
            this.pnlCaption = new global::System.Windows.Forms.Panel();
            this.lblCaption = new global::System.Windows.Forms.Label();
            this.pnlMain.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.menu.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.pnlCaption.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.lvItems);
            this.pnlMain.Controls.Add(this.pnlButtons);
            this.pnlMain.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new global::System.Drawing.Point(42, 31);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new global::System.Drawing.Size(619, 167);
            this.pnlMain.TabIndex = 2;
            // 
            // lvItems
            // 
            this.lvItems.Columns.AddRange(new global::System.Windows.Forms.ColumnHeader[] {
            this.colItemName,
            this.colItemTitle});
            this.lvItems.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lvItems.FullRowSelect = true;
            this.lvItems.Location = new global::System.Drawing.Point(0, 27);
            this.lvItems.MultiSelect = false;
            this.lvItems.Name = "lvItems";
            this.lvItems.Size = new global::System.Drawing.Size(619, 140);
            this.lvItems.TabIndex = 1;
            this.lvItems.UseCompatibleStateImageBehavior = false;
            this.lvItems.View = global::System.Windows.Forms.View.Details;
            this.lvItems.SelectedIndexChanged += new global::System.EventHandler(this.lvItems_SelectedIndexChanged);
            this.lvItems.Enter += new global::System.EventHandler(this.lvItems_Enter);
            // 
            // colItemName
            // 
            this.colItemName.Text = "Name";
            this.colItemName.Width = 200;
            // 
            // colItemTitle
            // 
            this.colItemTitle.Text = "Title";
            this.colItemTitle.Width = 400;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.menu);
            this.pnlButtons.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.pnlButtons.Location = new global::System.Drawing.Point(0, 0);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new global::System.Drawing.Size(619, 27);
            this.pnlButtons.TabIndex = 0;
            // 
            // menu
            // 
            this.menu.BackColor = global::System.Drawing.SystemColors.ButtonFace;
            this.menu.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.miAdd,
            this.miRemove,
            this.miMore});
            this.menu.Location = new global::System.Drawing.Point(0, 0);
            this.menu.Name = "menu";
            this.menu.Size = new global::System.Drawing.Size(619, 24);
            this.menu.TabIndex = 6;
            this.menu.Text = "Action Menu";
            // 
            // miAdd
            // 
            this.miAdd.Font = new global::System.Drawing.Font("Tahoma", 8.25F, ((global::System.Drawing.FontStyle)((global::System.Drawing.FontStyle.Bold | global::System.Drawing.FontStyle.Underline))));
            this.miAdd.ForeColor = global::System.Drawing.Color.RoyalBlue;
            this.miAdd.Name = "miAdd";
            this.miAdd.Size = new global::System.Drawing.Size(50, 20);
            this.miAdd.Text = "Add...";
            this.miAdd.ToolTipText = "Add an item";
            this.miAdd.DropDownItemClicked += new global::System.Windows.Forms.ToolStripItemClickedEventHandler(this.miAdd_DropDownItemClicked);
            this.miAdd.DropDownOpening += new global::System.EventHandler(this.miAdd_DropDownOpening);
            // 
            // miRemove
            // 
            this.miRemove.Enabled = false;
            this.miRemove.Font = new global::System.Drawing.Font("Tahoma", 8.25F, ((global::System.Drawing.FontStyle)((global::System.Drawing.FontStyle.Bold | global::System.Drawing.FontStyle.Underline))));
            this.miRemove.ForeColor = global::System.Drawing.Color.RoyalBlue;
            this.miRemove.Name = "miRemove";
            this.miRemove.Size = new global::System.Drawing.Size(66, 20);
            this.miRemove.Text = "Remove";
            this.miRemove.Click += new global::System.EventHandler(this.miRemove_Click);
            // 
            // miMore
            // 
            this.miMore.Font = new global::System.Drawing.Font("Tahoma", 8.25F, ((global::System.Drawing.FontStyle)((global::System.Drawing.FontStyle.Bold | global::System.Drawing.FontStyle.Underline))));
            this.miMore.ForeColor = global::System.Drawing.Color.RoyalBlue;
            this.miMore.Name = "miMore";
            this.miMore.Size = new global::System.Drawing.Size(57, 20);
            this.miMore.Text = "More...";
            this.miMore.Visible = false;
            this.miMore.DropDownItemClicked += new global::System.Windows.Forms.ToolStripItemClickedEventHandler(this.miMore_DropDownItemClicked);
            this.miMore.DropDownOpening += new global::System.EventHandler(this.miMore_DropDownOpening);
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.btnItemDown);
            this.pnlLeft.Controls.Add(this.btnItemUp);
            this.pnlLeft.Dock = global::System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new global::System.Drawing.Point(0, 31);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new global::System.Drawing.Size(42, 167);
            this.pnlLeft.TabIndex = 3;
            // 
            // btnItemDown
            // 
            this.btnItemDown.Enabled = false;
            this.btnItemDown.FlatAppearance.BorderSize = 0;
            this.btnItemDown.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.btnItemDown.ImageIndex = 1;
            this.btnItemDown.ImageList = this.imageList;
            this.btnItemDown.Location = new global::System.Drawing.Point(6, 79);
            this.btnItemDown.Name = "btnItemDown";
            this.btnItemDown.Size = new global::System.Drawing.Size(29, 27);
            this.btnItemDown.TabIndex = 3;
            this.btnItemDown.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnItemDown.UseVisualStyleBackColor = true;
            this.btnItemDown.Click += new global::System.EventHandler(this.btnItemDown_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((global::System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = global::System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Arrow3 Up.png");
            this.imageList.Images.SetKeyName(1, "Arrow3 Down.png");
            // 
            // btnItemUp
            // 
            this.btnItemUp.Enabled = false;
            this.btnItemUp.FlatAppearance.BorderSize = 0;
            this.btnItemUp.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.btnItemUp.ImageIndex = 0;
            this.btnItemUp.ImageList = this.imageList;
            this.btnItemUp.Location = new global::System.Drawing.Point(6, 49);
            this.btnItemUp.Name = "btnItemUp";
            this.btnItemUp.Size = new global::System.Drawing.Size(29, 27);
            this.btnItemUp.TabIndex = 2;
            this.btnItemUp.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnItemUp.UseVisualStyleBackColor = true;
            this.btnItemUp.Click += new global::System.EventHandler(this.btnItemUp_Click);
            // 
            // pnlCaption
            // 
            this.pnlCaption.Controls.Add(this.lblCaption);
            this.pnlCaption.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.pnlCaption.Location = new global::System.Drawing.Point(0, 0);
            this.pnlCaption.Name = "pnlCaption";
            this.pnlCaption.Padding = new global::System.Windows.Forms.Padding(2);
            this.pnlCaption.Size = new global::System.Drawing.Size(661, 31);
            this.pnlCaption.TabIndex = 4;
            // 
            // lblCaption
            // 
            this.lblCaption.BackColor = global::System.Drawing.SystemColors.GradientActiveCaption;
            this.lblCaption.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblCaption.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((global::System.Drawing.FontStyle)((global::System.Drawing.FontStyle.Bold))), global::System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblCaption.Location = new global::System.Drawing.Point(2, 2);
            this.lblCaption.Margin = new global::System.Windows.Forms.Padding(10);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new global::System.Drawing.Size(657, 27);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "caption";
            this.lblCaption.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InfoSourceOwnedListDesignerControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlCaption);
            this.Name = "InfoSourceOwnedListDesignerControl";
            this.Size = new global::System.Drawing.Size(661, 198);
            this.pnlMain.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.pnlButtons.PerformLayout();
            this.menu.ResumeLayout(false);
            this.menu.PerformLayout();
            this.pnlLeft.ResumeLayout(false);
            this.pnlCaption.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
