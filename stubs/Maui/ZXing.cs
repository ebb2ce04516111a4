// Stand-in for ZXing.Net.Maui (+ .Controls): the camera barcode reader. A code shown to the camera
// (Camara.Mostrar) is detected by each reader view on the page in sight that IsDetecting.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui
{
    [Flags]
    public enum BarcodeFormat
    {
        /// <summary>
        /// Only one format is defined here; the library's enum lists many.
        /// </summary>
        Code128 = 1 << 4
    }

    public class BarcodeReaderOptions
    {
        public BarcodeFormat Formats { get; set; }
        public bool AutoRotate { get; set; }
        public bool Multiple { get; set; }
    }

    public class BarcodeResult
    {
        public BarcodeResult(string Valor)
        {
            Value = Valor;
        }
        public string Value { get; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results)
        {
            Results = results;
        }
        public BarcodeResult[] Results { get; }
    }

    public static class Camara
    {
        public static void Mostrar(string Codigo)
        {
            Page? Visible = Application.Current?.Windows.FirstOrDefault()?.PaginaVisible;
            foreach (Controls.CameraBarcodeReaderView Vista in Controls.CameraBarcodeReaderView.Vistas())
            {
                // Options, including Formats, is never consulted, so any code reaches a detecting
                // view whose direct parent is the visible page. The library reads only the formats
                // set in Options.
                if (Vista.IsDetecting && Vista.Parent != null && Vista.Parent == Visible)
                {
                    Vista.Detectar(new BarcodeResult(Codigo));
                }
            }
        }
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class CameraBarcodeReaderView : View
    {
        private static readonly List<WeakReference<CameraBarcodeReaderView>> Vistas_ = new List<WeakReference<CameraBarcodeReaderView>>();

        public CameraBarcodeReaderView()
        {
            lock (Vistas_)
            {
                Vistas_.Add(new WeakReference<CameraBarcodeReaderView>(this));
            }
        }

        public BarcodeReaderOptions Options { get; set; } = new BarcodeReaderOptions();
        public bool IsDetecting { get; set; } = true;
        public event EventHandler<BarcodeDetectionEventArgs>? BarcodesDetected;

        internal static List<CameraBarcodeReaderView> Vistas()
        {
            lock (Vistas_)
            {
                Vistas_.RemoveAll(vs => !vs.TryGetTarget(out _));
                return Vistas_.Select(vs => vs.TryGetTarget(out CameraBarcodeReaderView? Vista) ? Vista : null).OfType<CameraBarcodeReaderView>().ToList();
            }
        }

        internal void Detectar(BarcodeResult Resultado)
        {
            BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(new[] { Resultado }));
        }
    }

    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Empty here, while the library's call registers the camera view's handler.
        /// </summary>
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}
