/*
 * Scans Code 128 barcodes and hands the first value to EscanearVM's SrcChip search, pausing
 * detection until that search finishes.
 */
using App_Movil.ViewModel;
using ZXing.Net.Maui;

namespace App_Movil.View;

public partial class EscanearView : ContentPage
{
	public EscanearView()
	{
		InitializeComponent();
        
        BindingContext = new EscanearVM(Navigation);

        CameraScan.Options = new BarcodeReaderOptions()
        {
            Formats = BarcodeFormat.Code128,
            AutoRotate = true,
            Multiple = true
        };
    }

    private void BarCodeDetec(object Sender, BarcodeDetectionEventArgs E)
    {
        // Detection is paused first, so more frames do not fire this handler while a result is
        // handled.
        CameraScan.IsDetecting = false;

        // Although Multiple is set, only the first result is used.
        BarcodeResult? _First = E.Results?.FirstOrDefault();

        if (_First != null)    
            Dispatcher.DispatchAsync(async () =>
            {
                if (BindingContext is EscanearVM _VMEscanea)
                {
                    _VMEscanea.CodigoSIM = _First.Value;
                    await _VMEscanea.SrcChip();
                }
                // Scanning resumes only after SrcChip completes.
                CameraScan.IsDetecting = true;
            });

        // With no result, detection resumes at once; with one, it stays off for the dispatched
        // block.
        CameraScan.IsDetecting = _First == null;
    }
}
