using System;
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;
using System.Xml.Linq;

namespace App_Movil.ViewModel.Popup
{
    public class ChipVendidoPopupVM : BaseVM
    {
        private XDocument XMLRespuesta_ = new XDocument();
        private Color ColorLetra_;
        private string Titulo_ = string.Empty;
        private ObservableCollection <ItemPropiedad> Detalles_ = new ObservableCollection <ItemPropiedad>();
        public XDocument XMLRespuesta
        {
            get { return XMLRespuesta_; }
            set
            {
                if (value != XMLRespuesta_)
                {
                    XMLRespuesta_ = value;
                    OnPropertyChanged(nameof(XMLRespuesta));
                }
            }
        }
        public string Titulo
        {
            get { return Titulo_; }
            set
            {
                if (value != Titulo_)
                {
                    Titulo_ = value;
                    OnPropertyChanged(nameof(Titulo));
                }
            }
        }
        public Color ColorLetra
        {
            get { return ColorLetra_; }
            set
            {
                if (value != ColorLetra_)
                {
                    ColorLetra_ = value;
                    OnPropertyChanged(nameof(ColorLetra));
                }
            }
        }
        public ObservableCollection<ItemPropiedad> Detalles
        {
            get { return Detalles_; }
            set
            {
                if (value != Detalles_)
                {
                    Detalles_ = value;
                    OnPropertyChanged(nameof(Detalles));
                }
            }
        }
        
        public ChipVendidoPopupVM(XDocument Document)
        {
            this.XMLRespuesta = Document;
            this.CargandoXML();
        }
        private void CargandoXML()
        {
            XNamespace TheNameSpace_ = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace TheNameSpace2_ = "http://webservice/";
            XElement TopUp_ = (XMLRespuesta.Element(TheNameSpace_ + "Envelope")?.Element(TheNameSpace_ + "Body")?.Element(TheNameSpace2_ + "doOrderResponse")?.Element("TopUpResult"));
            if (TopUp_ != null)
            {
                string NombrePropiedad = "";
                string Propiedad = "";
                foreach (XElement Element_ in TopUp_.Elements())
                {
                    this.ColorLetra = Color.Parse("DarkGreen");
                    this.Titulo = "Chip Vendido Correctamente";
                    switch (Element_.Name.LocalName)
                    {
                        case "folio":
                            NombrePropiedad = "Folio: ";
                            Propiedad = Element_.Value;
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = "Autorización: ", Propiedad = Propiedad });
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = NombrePropiedad, Propiedad = Propiedad });
                            break;
                        case "errorMessage":
                            this.Titulo = "Error al momento de recargar";
                            this.ColorLetra = Color.Parse("Red");
                            this.Detalles = new ObservableCollection<ItemPropiedad>();
                            Propiedad = Element_.Value;
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = "Error: ", Propiedad = Propiedad });
                            return;
                        case "vendido":
                            NombrePropiedad = "Mensaje: ";
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = NombrePropiedad, Propiedad = Element_.Value });
                            break;
                        case "date":
                            NombrePropiedad = "Fecha: ";
                            DateTime PDateTime = DateTime.ParseExact(Element_.Value, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            Propiedad = PDateTime.ToString("dd/MM/yyyy hh:mm tt");
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = NombrePropiedad, Propiedad = Propiedad });
                            break;
                        case "producto":
                            foreach (XElement Click_ in Element_.Elements())
                            {
                                if(Click_.Name.LocalName == "amount")
                                {
                                    Detalles.Add(new ItemPropiedad { NombrePropiedad = "Monto de Recarga: ", Propiedad = Click_.Value });
                                }
                                if (Click_.Name.LocalName == "description")
                                {
                                    Detalles.Add(new ItemPropiedad { NombrePropiedad = "Producto: ", Propiedad = Click_.Value });
                                }
                            }
                            break;
                    }
                }
            }
        }
        public class ItemPropiedad
        {
            public string NombrePropiedad { get; set; } = string.Empty;
            public string Propiedad { get; set; } = string.Empty;
        }
    }
}
