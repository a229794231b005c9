using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MiveZa
{
    // --- Ventana principal: unidad y botón a la izquierda, StatsView a la derecha ---
    class MainForm : Form
    {
        readonly ComboBox drives = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly Button go = new Button();
        readonly StatsView stats = new StatsView();

        MainForm()
        {
            Text = "MiveZa";
            BackColor = Ui.Card;
            ClientSize = new Size(Ui.S(620), Ui.S(502));
            drives.SetBounds(Ui.S(16), Ui.S(16), Ui.S(240), Ui.S(28));
            go.SetBounds(Ui.S(16), Ui.S(56), Ui.S(240), Ui.S(36));
            stats.SetBounds(Ui.S(280), Ui.S(16), Ui.S(324), Ui.S(470));
            drives.Items.AddRange(DriveInfo.GetDrives().Where(d => d.IsReady).ToArray());
            go.Click += Go;
            Controls.AddRange(new Control[] { drives, go, stats });
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) => Tick();
            timer.Start();
            Tick();
        }

        bool Running { get { return stats.T != null && (stats.T.Phase == 1 || stats.T.Phase == 2); } }

        void Go(object sender, EventArgs e)
        {
            var d = drives.SelectedItem as DriveInfo;
            if (Running) stats.T.Stop();
            else if (d != null)
            {
                stats.Declared = d.TotalSize;
                stats.T = new Tester(Path.Combine(d.RootDirectory.FullName, "MiveZa"), (int)(d.AvailableFreeSpace / Tester.Block));
                stats.T.Start();
            }
            Tick();
        }

        void Tick()
        {
            go.Text = Running ? Ui.L("Detener", "Stop", "Interromper") : Ui.L("Iniciar prueba", "Start test", "Iniciar teste");
            stats.Invalidate();
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
