using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace MiveZa
{
    // --- La prueba: escribe bloques de 4 MB en la carpeta y los vuelve a leer ---
    class Tester
    {
        public const int Block = 4194304;
        readonly string folder;
        public volatile int Count, Phase, Current = -1, WrittenBlocks, ReadBlocks, OkBlocks, BadBlocks;
        public double WriteSecs, ReadSecs;
        public string Error;
        volatile bool stop;
        readonly Stopwatch watch = new Stopwatch();

        public Tester(string folder, int count)
        {
            this.folder = folder;
            Count = count;
        }

        public double Elapsed { get { return watch.Elapsed.TotalSeconds; } }

        public void Start()
        {
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            stop = true;
        }

        void Run()
        {
            try
            {
                Directory.CreateDirectory(folder);
                if (Pass(1)) Pass(2);
                Phase = stop ? 4 : 3;
            }
            catch (Exception e)
            {
                Error = e.Message;
                Phase = 5;
            }
        }

        // --- fase 1 escribe, fase 2 lee y compara; false si se detuvo ---
        bool Pass(int phase)
        {
            Current = -1;
            watch.Restart();
            Phase = phase;
            for (int i = 0; i < Count && !stop; i++)
            {
                Current = i;
                string file = Path.Combine(folder, i + ".bin");
                byte[] data = Data(i);
                if (phase == 1)
                {
                    try
                    {
                        using (var s = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
                            s.Write(data, 0, Block);
                    }
                    // --- disco lleno (39, 112): los registros de cada archivo también ocupan; se verifica lo escrito ---
                    catch (IOException e) when ((e.HResult & 0xFFFF) == 39 || (e.HResult & 0xFFFF) == 112)
                    {
                        Count = i;
                        break;
                    }
                    WrittenBlocks++;
                    continue;
                }
                byte[] back = File.ReadAllBytes(file);
                bool same = back.Length == Block;
                for (int k = 0; same && k < Block; k++) same = back[k] == data[k];
                if (same) OkBlocks++; else BadBlocks++;
                ReadBlocks++;
            }
            double secs = Elapsed;
            watch.Reset();
            if (phase == 1) WriteSecs = secs; else ReadSecs = secs;
            return !stop;
        }

        // --- datos distintos en cada bloque, repetibles desde su número ---
        static byte[] Data(int block)
        {
            var d = new byte[Block];
            new Random(block).NextBytes(d);
            return d;
        }
    }
}
