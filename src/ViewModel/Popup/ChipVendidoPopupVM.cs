/*
 * Turns a SOAP sale response into a title, a text color and a list of label/value rows for a
 * popup. The constructor stores the document and parses it straight away. CargandoXML walks
 * Envelope, Body, doOrderResponse and then TopUpResult, and maps each known child element to one
 * or more rows. Unrecognized child elements are skipped, and an errorMessage element replaces
 * everything gathered so far.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;
using System.Xml.Linq;

namespace App_Movil.ViewModel.Popup
{
    public class ChipVendidoPopupVM : BaseVM
    {
        private XDocument XMLRespuesta_ = new XDocument();
        /// <summary>
        /// Keeps the Color default until parsing finds at least one result child.
        /// </summary>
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
            XNamespace NsSoap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace NsServicioWeb = "http://webservice/";
            // Each step uses ?., so a missing element anywhere on the path gives null instead of
            // throwing. The first three names are namespace-qualified, while TopUpResult is looked
            // up with no namespace.
            XElement ResultadoRecarga = XMLRespuesta.Element(NsSoap + "Envelope")?.Element(NsSoap + "Body")?.Element(NsServicioWeb + "doOrderResponse")?.Element("TopUpResult");
            // When there is no result element, Titulo and Detalles both stay empty.
            if (ResultadoRecarga != null)
            {
                string NombrePropiedad = "";
                string Propiedad = "";
                foreach (XElement Elemento in ResultadoRecarga.Elements())
                {
                    // The success title and color are set for every child, so an empty TopUpResult
                    // leaves them unset. Once set, they hold unless an errorMessage element
                    // overrides them.
                    this.ColorLetra = Color.Parse("DarkGreen");
                    this.Titulo = "Chip Vendido Correctamente";
                    switch (Elemento.Name.LocalName)
                    {
                        case "folio":
                            NombrePropiedad = "Folio: ";
                            Propiedad = Elemento.Value;
                            // The folio value fills two rows, one under each label.
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = "Autorización: ", Propiedad = Propiedad });
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = NombrePropiedad, Propiedad = Propiedad });
                            break;
                        case "errorMessage":
                            this.Titulo = "Error al momento de recargar";
                            this.ColorLetra = Color.Parse("Red");
                            // The fresh collection discards rows from earlier elements and the
                            // return skips any later ones, so the error row is the only detail
                            // shown.
                            this.Detalles = new ObservableCollection<ItemPropiedad>();
                            Propiedad = Elemento.Value;
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = "Error: ", Propiedad = Propiedad });
                            return;
                        case "vendido":
                            NombrePropiedad = "Mensaje: ";
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = NombrePropiedad, Propiedad = Elemento.Value });
                            break;
                        case "date":
                            NombrePropiedad = "Fecha: ";
                            // ParseExact throws FormatException unless the value matches the
                            // pattern exactly. The output reorders the date to day/month/year and
                            // uses a 12-hour clock, so a time of 14:30:00 becomes 02:30 followed
                            // by the current culture's PM designator.
                            DateTime PDateTime = DateTime.ParseExact(Elemento.Value, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            Propiedad = PDateTime.ToString("dd/MM/yyyy hh:mm tt");
                            Detalles.Add(new ItemPropiedad { NombrePropiedad = NombrePropiedad, Propiedad = Propiedad });
                            break;
                        case "producto":
                            // Only the amount and description children produce rows, and they are
                            // added in document order.
                            foreach (XElement DatoProducto in Elemento.Elements())
                            {
                                if(DatoProducto.Name.LocalName == "amount")
                                {
                                    Detalles.Add(new ItemPropiedad { NombrePropiedad = "Monto de Recarga: ", Propiedad = DatoProducto.Value });
                                }
                                if (DatoProducto.Name.LocalName == "description")
                                {
                                    Detalles.Add(new ItemPropiedad { NombrePropiedad = "Producto: ", Propiedad = DatoProducto.Value });
                                }
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// One label/value row in the popup's detail list.
        /// </summary>
        public class ItemPropiedad
        {
            public string NombrePropiedad { get; set; } = string.Empty;
            public string Propiedad { get; set; } = string.Empty;
        }
    }
}
