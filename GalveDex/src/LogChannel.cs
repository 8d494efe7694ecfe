using ZedGraph;
using System.Drawing.Drawing2D;
using System.Net.Sockets;

#pragma warning disable 1591
namespace GalveDex
{
	/// <summary>
	/// Oggetto che rappresenta i dati di visualizzazione dei log dei pesi del obtetia
	/// </summary>
	public class LogChannel
	{
		/// <summary>
		/// The running sum and count kept in SommaMedia and ContaMedia are the inputs for
		/// PesoMedio; the chart objects are held alongside these values.
		/// </summary>
		public double	PesoLetto;
		public double	SommaMedia;
		public double	PesoMax;
		public double	PesoMin;
		public double	PesoMedio;
		public double	DevStdPeso;
		public int		ContaMedia;

		public GraphPane		Pane;
		public PointPairList 	Serie;
		public LineItem			Curve;
		public UserControlLogPesoBox ControlBox;
	}
}
#pragma warning restore 1591
