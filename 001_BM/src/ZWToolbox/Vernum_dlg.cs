using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Library;

namespace ZWToolbox
{
    public class Vernum_dlg : Form
    {
        #region Constructors and destructor
        public Vernum_dlg(ITextProvider texts)
        {
            _texts = texts;
            InitializeComponent();
            // Set after InitializeComponent so it replaces the designer's "ZWGeo" title; placed
            // before that call, it would be overwritten.
            this.Text = "ZWToolbox";
            copyrightLabel.Text =
                "Copyright © 2000 — 2026 by Example Software Ltd. \n" +
                _texts.get("IDS_Vernum_Copyright") +
                " " +
                "\nwww.cad-vendor.example";
            LoadModules();
            fillTexts();
            vernumLabel.Text =
                "ZWCAD vernum: " + GetZwcadVernum();
        }
        #endregion Constructors and destructor

        #region private members

        private ITextProvider _texts;

        /// <summary>
        /// Compared with each file name without extension, ignoring case; matches are listed first
        /// in this array's order, not in file order.
        /// </summary>
        private static readonly string[] HighlightedExact =
        {
            "_ZWToolbox",
            "ZWLibrary"
        };
        /// <summary>
        /// The OrdinalIgnoreCase comparer makes Contains ignore case, so a file named zdwindows.dll
        /// is skipped as well.
        /// </summary>
        private static readonly HashSet<string> ExcludedExact =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "ZwManaged",
                "ZwDatabaseMgd",
                "ZdWindows",
                "ZcCui",
                "AdvancedWizard"
            };

        /// <summary>
        /// Matched with StartsWith ignoring case, so a file such as DotSpatial.Data.dll is left out
        /// of the list.
        /// </summary>
        private static readonly string[] ExcludedPrefixes =
        {
            "DotSpatial."
        };
        private void LoadModules()
        {
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            locationLabel.Text = "Location: " + directory;

            // Only the top directory is searched, so DLLs in subfolders are never listed.
            string[] files = Directory.GetFiles(directory, "*.dll");

            // Case-insensitive keys let the later lookup by HighlightedExact spelling find a file
            // whose name differs only in case, e.g. zwlibrary.dll under the key ZWLibrary.
            var highlighted = new Dictionary<string, ListViewItem>(
                StringComparer.OrdinalIgnoreCase);

            var ordinary = new List<ListViewItem>();

            foreach (string file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file);

                // exact exclusions
                if (ExcludedExact.Contains(name))
                    continue;

                bool excluded = false;

                foreach (string prefix in ExcludedPrefixes)
                {
                    if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        excluded = true;
                        break;
                    }
                }

                if (excluded)
                    continue;                

                var info = FileVersionInfo.GetVersionInfo(file);

                var item = new ListViewItem(name);
                item.SubItems.Add(info.ProductVersion);

                if (Array.Exists(HighlightedExact,
                        x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase)))
                {
                    // Indexer assignment replaces an earlier entry with the same key instead of
                    // throwing.
                    highlighted[name] = item;
                }
                else
                {
                    ordinary.Add(item);
                }
            }

            // najpierw podświetlone
            foreach (string h in HighlightedExact)
            {
                // A highlighted name with no matching DLL in the folder is simply not shown.
                if (highlighted.TryGetValue(h, out var item))
                {
                    modulesList.Items.Add(item);
                }
            }

            // reszta
            foreach (var item in ordinary)
            {
                modulesList.Items.Add(item);
            }
        }
        #endregion private members

        /// <summary>
        /// Overwrites the designer captions of both columns, the close button and the buy link;
        /// siteLink keeps its designer text.
        /// </summary>
        private void fillTexts()
        {
            modulesColumn.Text = _texts.get("IDS_Vernum_Module");
            versionColumn.Text = _texts.get("IDS_Vernum_Version");
            closeButton.Text = _texts.get("IDS_Close");
            buyLink.Text = _texts.get("IDS_Vernum_BuyLink");
        }
        /// <summary>
        /// Any exception from GetSystemVariable, or a null value, yields "?" so building the dialog
        /// does not fail on it.
        /// </summary>
        private string GetZwcadVernum()
        {
            try
            {
                object verObj = ZwSoft.ZwCAD.ApplicationServices.Core.Application.GetSystemVariable("VERNUM");
                return verObj != null ? verObj.ToString() : "?";
            }
            catch
            {
                return "?";
            }
        }
        #region Events

        private void siteLink_LinkClicked(
            object sender,
            LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://www.cad-vendor.example/addons/toolbox.html");
        }
        private void buyLink_LinkClicked(
            object sender,
            LinkLabelLinkClickedEventArgs e)
        {          
            Process.Start("https://shop.cad-vendor.example/toolbox-2026-2027");
        }

        /// <summary>
        /// closeButton is also the form's AcceptButton and CancelButton with DialogResult Cancel,
        /// so Enter and Esc close the dialog too.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion Events

        #region IDisposable members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable members

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.copyrightLabel = new System.Windows.Forms.Label();
            this.modulesList = new System.Windows.Forms.ListView();
            this.modulesColumn = new System.Windows.Forms.ColumnHeader();
            this.versionColumn = new System.Windows.Forms.ColumnHeader();
            this.locationLabel = new System.Windows.Forms.Label();
            this.vernumLabel = new System.Windows.Forms.Label();
            this.siteLink = new System.Windows.Forms.LinkLabel();
            this.buyLink = new System.Windows.Forms.LinkLabel();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // copyrightLabel
            //
            this.copyrightLabel.Location = new System.Drawing.Point(15, 15);
            this.copyrightLabel.Name = "copyrightLabel";
            this.copyrightLabel.Size = new System.Drawing.Size(490, 40);
            this.copyrightLabel.TabIndex = 0;
            //
            // modulesList
            //
            this.modulesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.modulesColumn,
            this.versionColumn});
            this.modulesList.FullRowSelect = true;
            this.modulesList.GridLines = true;
            this.modulesList.HideSelection = false;
            this.modulesList.Location = new System.Drawing.Point(15, 60);
            this.modulesList.Name = "modulesList";
            this.modulesList.Size = new System.Drawing.Size(435, 215);
            this.modulesList.TabIndex = 1;
            this.modulesList.UseCompatibleStateImageBehavior = false;
            this.modulesList.View = System.Windows.Forms.View.Details;
            //
            // modulesColumn
            //
            this.modulesColumn.Text = "Modules";
            this.modulesColumn.Width = 260;
            //
            // versionColumn
            //
            this.versionColumn.Text = "Version";
            this.versionColumn.Width = 170;
            //
            // locationLabel
            //
            this.locationLabel.Location = new System.Drawing.Point(15, 290);
            this.locationLabel.Name = "locationLabel";
            this.locationLabel.Size = new System.Drawing.Size(490, 20);
            this.locationLabel.TabIndex = 2;
            //
            // vernumLabel
            //
            this.vernumLabel.Location = new System.Drawing.Point(15, 310);
            this.vernumLabel.Name = "vernumLabel";
            this.vernumLabel.Size = new System.Drawing.Size(490, 20);
            this.vernumLabel.TabIndex = 3;
            //
            // siteLink
            //
            this.siteLink.AutoSize = true;
            this.siteLink.Location = new System.Drawing.Point(15, 335);
            this.siteLink.Name = "siteLink";
            this.siteLink.Size = new System.Drawing.Size(56, 13);
            this.siteLink.TabIndex = 5;
            this.siteLink.TabStop = true;
            this.siteLink.Text = "ZWToolbox.pl";
            this.siteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.siteLink_LinkClicked);
            //
            // buyLink
            //
            this.buyLink.AutoSize = true;
            this.buyLink.Location = new System.Drawing.Point(15, 355);
            this.buyLink.Name = "buyLink";
            this.buyLink.Size = new System.Drawing.Size(48, 13);
            this.buyLink.TabIndex = 6;
            this.buyLink.TabStop = true;
            this.buyLink.Text = "Buy now";
            this.buyLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.buyLink_LinkClicked);
            //
            // closeButton
            //
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(365, 345);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(80, 28);
            this.closeButton.TabIndex = 7;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            //
            // Vernum_dlg
            //
            this.AcceptButton = this.closeButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(465, 390);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.buyLink);
            this.Controls.Add(this.siteLink);
            this.Controls.Add(this.locationLabel);
            this.Controls.Add(this.vernumLabel);
            this.Controls.Add(this.modulesList);
            this.Controls.Add(this.copyrightLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Vernum_dlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ZWGeo";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label copyrightLabel;
        private System.Windows.Forms.ListView modulesList;
        private System.Windows.Forms.ColumnHeader modulesColumn;
        private System.Windows.Forms.ColumnHeader versionColumn;
        private System.Windows.Forms.Label locationLabel;
        private System.Windows.Forms.Label vernumLabel;
        private System.Windows.Forms.LinkLabel siteLink;
        private System.Windows.Forms.LinkLabel buyLink;
        private System.Windows.Forms.Button closeButton;

        #endregion Windows Form Designer generated code
    }
}
