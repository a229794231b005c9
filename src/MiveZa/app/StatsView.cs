/*
 * Paints the side panel of a drive test: a percentage and phase label, a progress bar, rows of
 * sizes, speeds and times, and a coloured verdict box anchored to the bottom. All figures are read
 * from the Tester in T on each repaint and turned into bytes by multiplying block counts by
 * Tester.Block. The control reads T and does not change it; repainting must be requested from
 * outside.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiveZa
{
    // --- Lado derecho del lector: progreso, velocidad y veredicto ---
    class StatsView : Control
    {
        /// <summary>
        /// The tester to display, read once per paint into a local. While it is null, every figure
        /// shows "—" and the verdict is "ready".
        /// </summary>
        public Tester T;
        /// <summary>
        /// Declared capacity in bytes. It is only shown when greater than zero.
        /// </summary>
        public long Declared;

        readonly Font title = Ui.MakeFont("Segoe UI Semibold", 13);
        readonly Font big   = Ui.MakeFont("Segoe UI Semibold", 28);
        readonly Font label = Ui.MakeFont("Segoe UI", 10.5f);
        readonly Font value = Ui.MakeFont("Segoe UI Semibold", 10.5f);
        readonly Font verdict = Ui.MakeFont("Segoe UI Semibold", 12);

        public StatsView()
        {
            // Full user painting with double buffering, and a repaint on every resize, because the
            // layout depends on Width and Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Ui.Card;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            var t = T;
            int W = Width, y = 0;
            int phase = t == null ? 0 : t.Phase; // 0 espera, 1 escribiendo, 2 leyendo, 3 hecho, 4 detenido, 5 error
            int n = t == null ? 0 : t.Count;
            double blockBytes = Tester.Block; // 4 MB

            // ----- título -----
            Ui.DrawText(g, Ui.L("Progreso", "Progress", "Progresso"), title, Ui.Text, new Rectangle(0, y, W, Ui.S(26)));
            y += Ui.S(30);

            // ----- porcentaje grande + fase -----
            int cur = t == null ? -1 : t.Current;
            // The write and read passes each count for half. With n = 10 and cur = 4, phase 1
            // gives 5/20 = 0.25 and phase 2 gives 0.5 + 5/20 = 0.75. Phases 4 and 5 use the blocks
            // actually written and read.
            double pct;
            if (n == 0) pct = 0;
            else if (phase == 3) pct = 1;
            else if (phase == 2) pct = 0.5 + ((cur + 1) / (double)(2L * n));
            else if (phase == 1) pct = (cur + 1) / (double)(2L * n);
            else pct = t == null ? 0 : (t.WrittenBlocks + t.ReadBlocks) / (double)(2L * n);
            // Caps pct at 100% in case the block counts go past n.
            pct = Math.Min(1, pct);

            // Indexed directly by phase, so phase must be in the range 0 to 5.
            string[] pl = {
                Ui.L("En espera", "Waiting", "Em espera"),
                Ui.L("Fase 1 de 2 · Escribiendo", "Step 1 of 2 · Writing", "Etapa 1 de 2 · Gravando"),
                Ui.L("Fase 2 de 2 · Verificando", "Step 2 of 2 · Verifying", "Etapa 2 de 2 · Verificando"),
                Ui.L("Completado", "Completed", "Concluído"),
                Ui.L("Detenido", "Stopped", "Interrompido"),
                Ui.L("Error", "Error", "Erro") };

            Ui.DrawText(g, (pct * 100).ToString("0") + "%", big, Ui.Accent, new Rectangle(0, y, W, Ui.S(50)));
            Ui.DrawText(g, pl[phase], label, Ui.Text, new Rectangle(0, y + Ui.S(50), W, Ui.S(20)));
            y += Ui.S(76);

            // ----- barra -----
            var bar = new Rectangle(0, y, W - 1, Ui.S(10));
            Ui.FillRound(g, bar, Ui.S(5), Ui.Empty, Color.Empty);
            // The filled bar is at least Ui.S(10) wide, so a very small percentage still shows a
            // full rounded cap.
            if (pct > 0)
                Ui.FillRound(g, new Rectangle(0, y, Math.Max(Ui.S(10), (int)((W - 1) * pct)), Ui.S(10)), Ui.S(5), Ui.Accent, Color.Empty);
            y += Ui.S(24);

            // ----- métricas -----
            double wSpeed = 0, rSpeed = 0, eta = double.NaN, elapsed = 0;
            if (t != null)
            {
                // WriteSecs and ReadSecs are added in every phase, and the running t.Elapsed is
                // added only while writing or verifying.
                elapsed = t.WriteSecs + t.ReadSecs + (phase == 1 || phase == 2 ? t.Elapsed : 0);
                // While a pass is running, speed uses the live t.Elapsed. Afterwards it uses that
                // pass's stored seconds, or 0 when those are not positive, which makes the row
                // show "—".
                wSpeed = phase == 1 ? t.WrittenBlocks * blockBytes / t.Elapsed
                         : (t.WriteSecs > 0 ? t.WrittenBlocks * blockBytes / t.WriteSecs : 0);
                rSpeed = phase == 2 ? t.ReadBlocks * blockBytes / t.Elapsed
                         : (t.ReadSecs > 0 ? t.ReadBlocks * blockBytes / t.ReadSecs : 0);
                // While writing, the remaining blocks include the whole verify pass, and all of
                // them are timed at write speed. With n = 10 and cur = 4, that is 15 blocks.
                if (phase == 1 && wSpeed > 0) eta = (2.0 * n - cur - 1) * blockBytes / wSpeed;
                // While verifying, only the blocks left in the read pass are counted.
                if (phase == 2 && rSpeed > 0) eta = (n - cur - 1) * blockBytes / rSpeed;
            }

            Row(g, ref y, Ui.L("Capacidad declarada", "Declared capacity", "Capacidade declarada"), Declared > 0 ? Ui.Size(Declared) : "—", Ui.Text);
            Row(g, ref y, Ui.L("Espacio a probar", "Space to test", "Espaço a testar"), n > 0 ? Ui.Size(n * blockBytes) : "—", Ui.Text);
            Row(g, ref y, Ui.L("Guarda bien", "Stores OK", "Armazena bem"), t != null ? Ui.Size(t.OkBlocks * blockBytes) : "—", Ui.Green);
            Row(g, ref y, Ui.L("Dañado / falso", "Damaged / fake", "Danificado / falso"), t != null ? Ui.Size(t.BadBlocks * blockBytes) : "—", Ui.Red);
            Row(g, ref y, Ui.L("Vel. escritura", "Write speed", "Vel. gravação"), wSpeed > 0 ? Ui.Size(wSpeed) + "/s" : "—", Ui.Text);
            Row(g, ref y, Ui.L("Vel. lectura", "Read speed", "Vel. leitura"), rSpeed > 0 ? Ui.Size(rSpeed) + "/s" : "—", Ui.Text);
            Row(g, ref y, Ui.L("Tiempo", "Time", "Tempo"), t != null ? Ui.Time(elapsed) : "—", Ui.Text);
            // Outside phases 1 and 2 this row shows "—" directly. In those phases eta can still be
            // NaN when the speed is 0.
            Row(g, ref y, Ui.L("Restante (aprox.)", "Remaining (approx.)", "Restante (aprox.)"), (phase == 1 || phase == 2) ? Ui.Time(eta) : "—", Ui.Text);

            // ----- veredicto -----
            Color tone; string msg, msg2;
            // The cases are checked in order. Because bad blocks are tested before the stopped
            // phase, a stopped test with failures shows red, not amber. Phase 3 with no bad blocks
            // reaches the green case.
            if (t == null || phase == 0)
            {
                tone = Ui.Accent;
                msg = Ui.L("Listo para probar", "Ready to test", "Pronto para testar");
                msg2 = Ui.L("Elige una unidad y presiona \"Iniciar prueba\".", "Choose a drive and press \"Start test\".", "Escolha uma unidade e clique em \"Iniciar teste\".");
            }
            else if (phase == 1 || phase == 2)
            {
                tone = Ui.Amber;
                msg = Ui.L("Prueba en curso…", "Test in progress…", "Teste em andamento…");
                msg2 = Ui.L("No desconectes la unidad. En discos grandes puede tardar horas.", "Don't unplug the drive. Large drives can take hours.", "Não desconecte a unidade. Unidades grandes podem levar horas.");
            }
            else if (phase == 5)
            {
                tone = Ui.Red;
                msg = Ui.L("Error en la prueba", "Test error", "Erro no teste");
                // The error text may be null. The later msg2 ?? "" handles that case.
                msg2 = t.Error;
            }
            else if (t.BadBlocks > 0)
            {
                tone = Ui.Red;
                msg = Ui.L("✖ Unidad falsa o dañada", "✖ Fake or damaged drive", "✖ Unidade falsa ou danificada");
                msg2 = string.Format(Ui.L("Solo {0} guardan bien de {1} probados.", "Only {0} of {1} tested store data correctly.", "Apenas {0} de {1} testados armazenam corretamente."), Ui.Size(t.OkBlocks * blockBytes), Ui.Size(n * blockBytes))
                       + (phase == 4 ? Ui.L(" (prueba detenida)", " (test stopped)", " (teste interrompido)") : "");
            }
            else if (phase == 4)
            {
                tone = Ui.Amber;
                msg = Ui.L("Prueba detenida", "Test stopped", "Teste interrompido");
                msg2 = Ui.L("Sin errores hasta ahora, pero la prueba no terminó.", "No errors so far, but the test did not finish.", "Sem erros até agora, mas o teste não terminou.");
            }
            else
            {
                tone = Ui.Green;
                msg = Ui.L("✔ Unidad original", "✔ Genuine drive", "✔ Unidade original");
                msg2 = Ui.L("Todo el espacio probado guarda y lee correctamente.", "All tested space writes and reads back correctly.", "Todo o espaço testado grava e lê corretamente.");
            }

            // The verdict box is placed from the bottom of the control, not from y. A short
            // control can make it overlap the rows above.
            var vb = new Rectangle(0, Height - Ui.S(108), W - 1, Ui.S(108) - 1);
            // Translucent fill and border, both taken from the verdict tone.
            Ui.FillRound(g, vb, Ui.S(10), Color.FromArgb(24, tone), Color.FromArgb(110, tone));
            // Amber text is replaced by a darker orange so the title stays readable on the pale
            // fill.
            Ui.DrawText(g, msg, verdict, tone == Ui.Amber ? Color.FromArgb(180, 83, 9) : tone,
                     new Rectangle(Ui.S(14), vb.Y + Ui.S(12), W - Ui.S(28), Ui.S(24)));
            // Drawn with TextRenderer directly so long messages wrap with WordBreak inside the
            // box.
            TextRenderer.DrawText(g, msg2 ?? "", label, new Rectangle(Ui.S(14), vb.Y + Ui.S(40), W - Ui.S(28), vb.Height - Ui.S(44)),
                Ui.Text, TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }

        /// <summary>
        /// Draws a label on the left and a value on the right of a row Ui.S(26) high, with a
        /// divider line under it, then moves the shared y down.
        /// </summary>
        void Row(Graphics g, ref int y, string name, string val, Color c)
        {
            var r = new Rectangle(0, y, Width, Ui.S(26));
            Ui.DrawText(g, name, label, Ui.Muted, r, TextFormatFlags.VerticalCenter);
            Ui.DrawText(g, val, value, c, r, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            // A new pen is created and disposed for each row.
            using (Pen p = new Pen(Color.FromArgb(235, 236, 240))) g.DrawLine(p, 0, r.Bottom, Width, r.Bottom);
            // Moves y by 2 more than the row height, which leaves a gap below the divider.
            y += Ui.S(28);
        }
    }
}
