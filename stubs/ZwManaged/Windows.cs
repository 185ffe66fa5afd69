// Stand-in for the CAD host's .NET API: the palette set and the colour dialog (ZwSoft.ZwCAD.Windows).
// Not a CAD program: no drawing display, no file formats, no undo. The palette set is a plain Windows Forms
// window with one tab per palette; the colour dialog reads a typed colour index.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using ZwSoft.ZwCAD.StandIn;

namespace ZwSoft.ZwCAD.Windows
{
    [Flags]
    public enum DockSides
    {
        None = 0,
        Left = 0x1000,
        Right = 0x2000,
        Top = 0x4000,
        Bottom = 0x8000,
    }

    public enum PaletteSetTitleBarLocation
    {
        Left = 0,
        Right = 1,
    }

    [Flags]
    public enum PaletteSetStyles
    {
        ShowPropertiesMenu = 0x2,
        ShowAutoHideButton = 0x4,
        ShowCloseButton = 0x8,
        NameEditable = 0x10,
        ShowTabForSingle = 0x40,
        UsePaletteNameAsTitleForSingle = 0x80,
        Snappable = 0x200,
    }

    public enum StateEventIndex
    {
        Show = 0,
        Hide = 1,
    }

    public class PaletteSetStateEventArgs : EventArgs
    {
        internal PaletteSetStateEventArgs(StateEventIndex newState)
        {
            NewState = newState;
        }

        public StateEventIndex NewState { get; }
    }

    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    /// <summary>One tab of a palette set.</summary>
    public class Palette
    {
        internal Palette(string name, TabPage page)
        {
            Name = name;
            Page = page;
        }

        public string Name { get; }
        internal TabPage Page { get; }
    }

    /// <summary>A window with a tab per added palette. Showing it raises StateChanged(Show); closing it only
    /// hides it and raises StateChanged(Hide).</summary>
    public class PaletteSet : Form
    {
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };

        public PaletteSet(string name)
        {
            Name = name;
            Text = name;
            ShowInTaskbar = false;
            Controls.Add(_tabs);
        }

        public event PaletteSetStateEventHandler StateChanged;

        /// <summary>Where the palette docks (the stand-in keeps it as a floating window).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DockSides Dock { get; set; }
        public DockSides DockEnabled { get; set; }
        public PaletteSetStyles Style { get; set; }
        public PaletteSetTitleBarLocation TitleBarLocation { get; set; }
        public bool TransparencyEnabled { get; private set; }
        public int Count => _tabs.TabPages.Count;

        public Palette Add(string name, Control control)
        {
            var page = new TabPage(name);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            _tabs.TabPages.Add(page);
            return new Palette(name, page);
        }

        public bool EnableTransparency(bool value)
        {
            TransparencyEnabled = value;
            return true;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            StateChanged?.Invoke(this, new PaletteSetStateEventArgs(Visible ? StateEventIndex.Show : StateEventIndex.Hide));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }

    /// <summary>The host's colour dialog: reads an ACI index (0 by block, 256 by layer); empty cancels.</summary>
    public class ColorDialog
    {
        public Colors.Color Color { get; private set; }

        public bool? ShowModal()
        {
            while (true)
            {
                Console.Out.Write("\nColour index (1-255, 0 ByBlock, 256 ByLayer): ");
                string line = Host.ReadLine();
                if (string.IsNullOrWhiteSpace(line))
                    return false;
                if (short.TryParse(line.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out short index) && index >= 0 && index <= 256)
                {
                    Color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, index);
                    return true;
                }
                Console.Out.Write("\nA colour index is a number from 0 to 256.");
            }
        }
    }
}
