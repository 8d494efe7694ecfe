/*
 * Draws one seven-, fourteen- or sixteen-segment character, with a colon pair and a decimal dot,
 * as a WinForms user control on a docked panel. A character goes through mappings to a bit mask,
 * and InterpretaSegmenti spreads a mask over the public bool flags in one of two bit layouts: one
 * for DISPLAY_16_SEG_NEXT and one for every other style. Painting takes segment state only from
 * those flags. The panel's Paint handler shears the Graphics, draws each segment as a polygon,
 * then EncodeSegmenti packs the flags back into _Segments. So flags set directly, or a DisplayType
 * changed after a value was set, show up in Segments only after the next paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GalveDex {
	/// <summary>
	/// Summary description for Display16Segmenti.
	/// </summary>
	public class Display16Segmenti : System.Windows.Forms.UserControl {
		/// <summary>
		/// DISPLAY_16_SEG_NEXT draws the same segments as DISPLAY_16_SEG but reads and writes masks
		/// in its own bit layout, and gives the two centre verticals flat outer ends as
		/// DISPLAY_14_SEG does.
		/// </summary>
		public enum DisplayTypes {
			DISPLAY_7_SEG,
			DISPLAY_14_SEG,
			DISPLAY_16_SEG,
			DISPLAY_16_SEG_NEXT
		};
	

		/// <summary>
		/// segA, segD and segG stand for whole bars and the numbered pairs for their halves; where
		/// halves are drawn, a half lights when its own flag or its whole-bar flag is set. segP1
		/// and segP2 are the dots ':' lights, segDP the bottom-right dot '.' lights.
		/// </summary>
		public bool segA, segB, segC, segD, segE, segF, segG, segH, segI, segJ, segK, segL, segM, segA1, segA2, segD1, segD2, segG1, segG2, segDP, segP1, segP2;
		private DisplayTypes displayType = DisplayTypes.DISPLAY_16_SEG;
		/// <summary>
		/// Thickness in pixels; painting divides it as an integer, so thickness/2 with 11 gives 5.
		/// </summary>
		private int thickness = 10;
		private int gap = 5;
		/// <summary>
		/// Shear angle in degrees, converted to radians inside skew.
		/// </summary>
		private float angle = 5;
		public uint onColor = 0xFF0000;
		public uint offColor = 0x330000;
		/// <summary>
		/// When true the three dots are painted even while off, in the off brush.
		/// </summary>
		public bool alwaysDrawDots = false;
		private System.Windows.Forms.Panel panel_a;
		/// <summary>
		/// _Character reads ' ' after any raw mask is set; _Segments holds the last mask in the
		/// layout of the current DisplayType and is rewritten by EncodeSegmenti on each paint.
		/// </summary>
		private char _Character = ' ';
		private int _Segments = 0;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Display16Segmenti()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// ' ' has no case in mappings, so every flag starts cleared and _Segments starts at 0.
			interpretChar(' ');
		}

		public int Thickness{
			get {return this.thickness;}
			set { this.thickness=value;}
		}

		public int Gap{
			get {return this.gap;}
			set { this.gap=value;}
		}

		public float Angle{
			get {return this.angle;}
			set { this.angle=value;}
		}

		/// <summary>
		/// The setter only changes the flags and _Segments; the panel shows them at its next paint.
		/// </summary>
		public char Character{
			get {return this._Character;}
			set { _Character=value;
				interpretChar(this._Character);}
		}

		/// <summary>
		/// The mask is decoded in the current layout without the conversion interpretChar makes, so
		/// in DISPLAY_16_SEG_NEXT bits must already be in that layout, e.g. 0x300 for both middle
		/// halves.
		/// </summary>
		public int Segments {
			get {return this._Segments;}
			set {
				_Character=' ';
				_Segments=value;
				InterpretaSegmenti(this._Segments);
			}

		}

		public string SegmentsHex {
			// X8 pads to eight uppercase hex digits, so 0x300 reads as 00000300.
			get {return this._Segments.ToString("X8");}
			set {
				try {
					_Character = ' ';
					// Convert.ToInt32 with base 16 throws on text that is not hex or does not fit
					// 32 bits; the empty catch then leaves the flags and _Segments as they were,
					// though _Character is already ' '.
					_Segments=Convert.ToInt32(value, 16);
					InterpretaSegmenti(this._Segments);
				} catch {}

			}

		}

		/// <summary>
		/// Changing the style does not re-decode _Segments; the flags stay, and the next paint
		/// re-encodes them into the new layout.
		/// </summary>
		public DisplayTypes DisplayType {
			get {return this.displayType;}
			set { this.displayType=value;}
		}


		/// <summary>
		/// Any character without a case, including lowercase letters, returns 0 and blanks every
		/// segment. Masks use the bit layout that InterpretaSegmenti reads outside
		/// DISPLAY_16_SEG_NEXT; interpretChar converts them for that style.
		/// </summary>
		private int mappings(char ch) {
			int ret=0;
			switch(ch)
			{
				// Masks follow the non-Next layout: '1' is 0x06, bits 1 and 2, which
				// InterpretaSegmenti turns into segB and segC.
				case '0': ret = 0x3F; break;
				case '1': ret = 0x06; break;
				case '2': ret = 0x5B; break;
				case '3': ret = 0x4F; break;
				case '4': ret = 0x66; break;
				case '5': ret = 0x6D; break;
				case '6': ret = 0x7D; break;
				case '7': ret = 0x07; break; 
				case '8': ret = 0x7F; break;
				case '9': ret = 0x6F; break;
				case '-': ret = 0x40; break;
				case 'A': ret = 0x77; break;
				case 'B': ret = 0x5E90F; break;
				case 'C': ret = 0x39; break;
				case 'D': ret = 0x1E90F; break;
				case 'E': ret = 0x3E039; break;
				case 'F': ret = 0x26031; break;
				case 'G': ret = 0x5E03D; break;
				case 'H': ret = 0x76; break;
				case 'I': ret = 0x909; break;
				case 'J': ret = 0x8901; break;
				case 'K': ret = 0x20630; break;
				case 'L': ret = 0x38; break;
				case 'M': ret = 0x2B6; break;
				case 'N': ret = 0x4B6; break;
				case 'O': ret = 0x3F; break;
				case 'P': ret = 0x73; break;
				case 'Q': ret = 0x43F; break;
				case 'R': ret = 0x473; break;
				case 'S': ret = 0x6D; break;
				case 'T': ret = 0x901; break;
				case 'U': ret = 0x3E; break;
				case 'V': ret = 0x1230; break;
				case 'W': ret = 0x1436; break;
				case 'X': ret = 0x1680; break;
				case 'Y': ret = 0x1280; break;
				case 'Z': ret = 0x1209; break;
				case '$': ret = 0x96D; break;
				// ':' sets bits 20 and 21, which decode to segP1 and segP2; '.' sets bit 19,
				// segDP.
				case ':': ret = 0x300000; break;
				case '.': ret = 0x80000; break;
				case '#': ret = 0x1FC0; break;
				case '%': ret = 0x73B64; break;
				case '&': ret = 0x47F; break;
				case '!': ret = 0x80100; break;
				default: break;
			}
			return ret;
		}
		public void skew(Graphics graphics, float angle) {
			// This is a horizontal shear: x' = x - tan(angle)*y, so lower rows shift left and the
			// glyph leans right. With angle 5, tan is about 0.0875, so the row at y=148 moves
			// about 13 px. There is no translation, so a partial repaint draws at the same place.
			Matrix M = new Matrix(1,(float)Math.Tan(0), (float) Math.Tan(-angle/180*Math.PI), 1, 0, 0);
			// MultiplyTransform combines with the transform the Graphics already has, so calling
			// skew twice on one Graphics doubles the shift.
			graphics.MultiplyTransform(M);
		}		

		/// <summary>
		/// For '-' mappings gives 0x40, segG in the non-Next layout; decoding that also sets segG1
		/// and segG2, so in DISPLAY_16_SEG_NEXT EncodeSegmenti gives 0x100|0x200 = 0x300.
		/// </summary>
		public void interpretChar(char ch) {
			int segs = mappings(ch);
			if(this.displayType==DisplayTypes.DISPLAY_16_SEG_NEXT) {
				// The masks use the other layout: decoded with it, then encoded in the Next one.
				this.displayType = DisplayTypes.DISPLAY_16_SEG;
				InterpretaSegmenti(segs);
				this.displayType = DisplayTypes.DISPLAY_16_SEG_NEXT;
				segs = EncodeSegmenti();
				// InterpretaSegmenti never touches the whole-bar flags in the Next layout while
				// drawing ORs them with the halves, so left set they would keep bars lit under a
				// later Segments value; the halves already carry their state.
				segA = segD = segG = false;
			}
			this._Segments=segs;
			// Decoding the converted mask in the Next layout sets the same halves again, so flags
			// and _Segments agree.
			InterpretaSegmenti(segs);
		}

		/// <summary>
		/// Changes only the flags, using the layout picked by displayType; it does not repaint.
		/// </summary>
		private void InterpretaSegmenti(int segs) {
			// Bits 0 to 15 map to segments in order, bit 16 is never read, and the dots sit at
			// bits 17 to 19. segA, segD and segG are left unchanged.
			if(this.displayType==DisplayTypes.DISPLAY_16_SEG_NEXT) {
				segA1 = (segs & 0x000001) > 0;		//1
				segA2 = (segs & 0x000002) > 0;		//2
				segB  = (segs & 0x000004) > 0;		//4
				segC  = (segs & 0x000008) > 0;		//8
				segD1 = (segs & 0x000010) > 0;		//16
				segD2 = (segs & 0x000020) > 0;		//32
				segE  = (segs & 0x000040) > 0;		//64
				segF  = (segs & 0x000080) > 0;		//128
				segG1 = (segs & 0x000100) > 0;		//256
				segG2 = (segs & 0x000200) > 0;		//512
				segH  = (segs & 0x000400) > 0;		//1024
				segI  = (segs & 0x000800) > 0;		//2048
				segJ  = (segs & 0x001000) > 0;		//4096
				segK  = (segs & 0x002000) > 0;		//8192
				segL  = (segs & 0x004000) > 0;		//16384
				segM  = (segs & 0x008000) > 0;		//32768
				segDP = (segs & 0x080000) > 0;		//524288
				segP1 = (segs & 0x020000) > 0;		//131072
				segP2 = (segs & 0x040000) > 0;		//262144
			} else {
				// Bits 0 to 12 are segA to segM, 13 to 18 the halves, 19 to 21 the dots.
				segA = (segs & 0x000001) > 0;		//1
				segB = (segs & 0x000002)>>1 > 0;		//2
				segC = (segs & 0x000004)>>2 > 0;		//4
				segD = (segs & 0x000008)>>3 > 0;		//8
				segE = (segs & 0x000010)>>4 > 0;		//16
				segF = (segs & 0x000020)>>5 > 0;		//32
				segG = (segs & 0x000040)>>6 > 0;		//64
				segH = (segs & 0x000080)>>7 > 0;		//128
				segI = (segs & 0x000100)>>8 > 0;		//1
				segJ = (segs & 0x000200)>>9 > 0;		//2
				segK = (segs & 0x000400)>>10 > 0;		//4
				segL = (segs & 0x000800)>>11 > 0;		//8
				segM = (segs & 0x001000)>>12 > 0;		//16
				// A half is also set when its whole bar is, so the mask 0x01 alone gives segA,
				// segA1 and segA2.
				segA1= ((segs & 0x002000)>>13 > 0) || segA;		//32
				segA2= ((segs & 0x004000)>>14 > 0) || segA;		//64
				segD1= ((segs & 0x008000)>>15 > 0) || segD;		//128
				segD2= ((segs & 0x010000)>>16 > 0) || segD;		//1
				segG1= ((segs & 0x020000)>>17 > 0) || segG;		//2
				segG2= ((segs & 0x040000)>>18 > 0) || segG;		//4
				segDP =(segs & 0x080000)>>19 > 0;		//8
				segP1 =(segs & 0x100000)>>20 > 0;		//16
				segP2 =(segs & 0x200000)>>21 > 0;		//32
			}
		}

		/// <summary>
		/// Inverse of InterpretaSegmenti for the current layout, with _Segments written as well as
		/// returned; the Next layout leaves out segA, segD and segG.
		/// </summary>
		public int EncodeSegmenti() {
			int segs = 0;
		
			if(this.displayType==DisplayTypes.DISPLAY_16_SEG_NEXT) {
				if (this.segA1) segs |= 0x000001;		//	1
				if (this.segA2) segs |= 0x000002;		//	2
				if (this.segB) segs |= 0x000004;		//	4
				if (this.segC) segs |= 0x000008;		//	8
				if (this.segD1) segs |= 0x000010;		//	16
				if (this.segD2) segs |= 0x000020;		//	32
				if (this.segE) segs |= 0x000040;		//	64
				if (this.segF) segs |= 0x000080;		//	128
				if (this.segG1) segs |= 0x000100;		//	256
				if (this.segG2) segs |= 0x000200;		//	512
				if (this.segH) segs |= 0x000400;		//	1024
				if (this.segI) segs |= 0x000800;		//	2048
				if (this.segJ) segs |= 0x001000;		//	4096
				if (this.segK) segs |= 0x002000;		//	8192
				if (this.segL) segs |= 0x004000;		//	16384
				if (this.segM) segs |= 0x008000;		//	32768
				if (this.segDP) segs |= 0x080000;		//	524288
				if (this.segP1) segs |= 0x020000;		//	131072
				if (this.segP2) segs |= 0x040000;		//	262144
				this._Segments = segs;
			} else {
				// Since decoding here sets halves from whole bars, those bits come back too: '0'
				// set as 0x3F reads 0x1E03F after a paint.
				if (this.segA) segs |= 0x000001;		//	1
				if (this.segB) segs |= 0x000002;		//	2
				if (this.segC) segs |= 0x000004;		//	4
				if (this.segD) segs |= 0x000008;		//	8
				if (this.segE) segs |= 0x000010;		//	16
				if (this.segF) segs |= 0x000020;		//	32
				if (this.segG) segs |= 0x000040;		//	64
				if (this.segH) segs |= 0x000080;		//	128
				if (this.segI) segs |= 0x000100;		//	1
				if (this.segJ) segs |= 0x000200;		//	2
				if (this.segK) segs |= 0x000400;		//	4
				if (this.segL) segs |= 0x000800;		//	8
				if (this.segM) segs |= 0x001000;		//	16
				if (this.segA1) segs |= 0x002000;		//	32
				if (this.segA2) segs |= 0x004000;		//	64
				if (this.segD1) segs |= 0x008000;		//	128
				if (this.segD2) segs |= 0x010000;		//	1
				if (this.segG1) segs |= 0x020000;		//	2
				if (this.segG2) segs |= 0x040000;		//	4
				if (this.segDP) segs |= 0x080000;		//	8
				if (this.segP1) segs |= 0x100000;		//	16
				if (this.segP2) segs |= 0x200000;		//	32
				this._Segments = segs;
			}
			return segs;
		}

		/// <summary>
		/// Fills a box of unscaledWidth by unscaledHeight, lit parts black and unlit white. With a
		/// 109 by 148 panel the box is 87 by 148, so with thickness 10 and gap 5 the right
		/// verticals start at x = 77 and each is 59 px tall.
		/// </summary>
		protected void updateDisplayList(Graphics graphics, float unscaledWidth, float unscaledHeight) 
		{
			graphics.Clear(Color.White);
			// pardot is only the right edge used for the B and C verticals.
			float pardot = unscaledWidth;
			// Colon dots sit just right of the centre line at a quarter and three quarters of the
			// height.
			if(segP1 || segP2 || this.alwaysDrawDots) {
				drawDot(graphics, unscaledWidth/2+thickness, unscaledHeight/4, thickness/2, this.segP1);
				drawDot(graphics, unscaledWidth/2+thickness, unscaledHeight*3/4, thickness/2, this.segP2);
			}
			// The decimal dot starts at x = unscaledWidth, in the fifth of panel width the paint
			// handler leaves outside the box; with thickness 10 it is 15 px across.
			if(segDP || this.alwaysDrawDots) drawDot(graphics, unscaledWidth, unscaledHeight-thickness*3/2, thickness*3/2, this.segDP);
			// Only the 7 and 14 styles draw whole top and bottom bars, lit by segA and segD alone.
			if(this.displayType==DisplayTypes.DISPLAY_7_SEG || this.displayType ==DisplayTypes.DISPLAY_14_SEG) drawSegment(graphics, thickness/2+gap, 0, unscaledWidth-thickness-2* gap, thickness, this.segA, true, false, true, true);
			drawSegment(graphics, pardot- thickness, thickness/2 + gap, thickness, (unscaledHeight -thickness-4* gap)/2, this.segB, true, true, true, true);
			drawSegment(graphics, pardot- thickness, unscaledHeight/2 + gap, thickness, (unscaledHeight -thickness-4* gap)/2, this.segC, true, true, true, true);
			if(this.displayType==DisplayTypes.DISPLAY_7_SEG || this.displayType ==DisplayTypes.DISPLAY_14_SEG) drawSegment(graphics, thickness/2+gap, unscaledHeight - thickness, unscaledWidth-thickness-2*gap, thickness, this.segD, true, false, true, true);
			drawSegment(graphics, 0, unscaledHeight/2 + gap, thickness, (unscaledHeight -thickness-4* gap)/2, this.segE, true, true, true, true);
			drawSegment(graphics, 0, thickness/2 + gap, thickness, (unscaledHeight -thickness-4* gap)/2, this.segF, true, true, true, true);
			// A whole middle bar is drawn only in the 7 style; the others draw its halves below.
			if(this.displayType==DisplayTypes.DISPLAY_7_SEG) drawSegment(graphics, thickness/2+gap, unscaledHeight/2-thickness/2, unscaledWidth - thickness - 2* gap, thickness, this.segG, true, false, true, true);
			if(displayType == DisplayTypes.DISPLAY_14_SEG || this.displayType == DisplayTypes.DISPLAY_16_SEG || this.displayType == DisplayTypes.DISPLAY_16_SEG_NEXT) {
				// The four diagonals fill the quarter boxes between outer bars and centre lines;
				// in the 87 by 148 box each is 18.5 by 49.
				drawSegment(graphics, thickness+gap, thickness+gap, (unscaledWidth-thickness*3)/2 - gap*2, (unscaledHeight-thickness*3)/2 - gap*2, this.segH, false, false, true, true);
				drawSegment(graphics, unscaledWidth/2+thickness/2+gap, thickness+gap, (unscaledWidth-thickness*3)/2 - gap*2, (unscaledHeight-thickness*3)/2 - gap*2, this.segJ, false, true, true, true);
				drawSegment(graphics, unscaledWidth/2+thickness/2+gap, unscaledHeight/2+thickness/2+gap, (unscaledWidth-thickness*3)/2 - gap*2, (unscaledHeight-thickness*3)/2 - gap*2, this.segK, false, false, true, true);
				drawSegment(graphics, thickness+gap, unscaledHeight/2+thickness/2+gap, (unscaledWidth-thickness*3)/2 - gap*2, (unscaledHeight-thickness*3)/2 - gap*2, this.segM, false, true, true, true);
				// The centre verticals get a pointed outer end only in DISPLAY_16_SEG; passing
				// false flattens the top of segI and the bottom of segL.
				drawSegment(graphics, unscaledWidth/2 - thickness/2, thickness/2+gap, thickness, unscaledHeight/2 - thickness/2- gap*2 , this.segI, true, true, this.displayType ==DisplayTypes.DISPLAY_16_SEG, true);
				drawSegment(graphics, unscaledWidth/2 - thickness/2, unscaledHeight/2 +gap, thickness, unscaledHeight/2 - thickness/2 - gap*2, this.segL, true, true, true, this.displayType ==DisplayTypes.DISPLAY_16_SEG);
				drawSegment(graphics, thickness/2+gap, unscaledHeight/2 - thickness/2, unscaledWidth/2-thickness/2-2*gap, thickness, this.segG || this.segG1, true, false, true, true);
				drawSegment(graphics, unscaledWidth/2+gap, unscaledHeight/2 - thickness/2, unscaledWidth/2-thickness/2-2*gap, thickness, this.segG || this.segG2, true, false, true, true);
			}
			// Half bars for top and bottom, each lit by its half flag or its whole-bar flag.
			if(this.displayType==DisplayTypes.DISPLAY_16_SEG || this.displayType ==DisplayTypes.DISPLAY_16_SEG_NEXT) {
				drawSegment(graphics, thickness/2+gap, 0, unscaledWidth/2-thickness/2-2*gap, thickness, this.segA || this.segA1, true, false, true, true);
				drawSegment(graphics, unscaledWidth/2+gap, 0, unscaledWidth/2-thickness/2-2*gap, thickness, this.segA || this.segA2, true, false, true, true);
				drawSegment(graphics, thickness/2+gap, unscaledHeight-thickness, unscaledWidth/2-thickness/2-2*gap, thickness, this.segD || this.segD1, true, false, true, true);
				drawSegment(graphics, unscaledWidth/2+gap, unscaledHeight-thickness, unscaledWidth/2-thickness/2-2*gap, thickness, this.segD || this.segD2, true, false, true, true);
			}
		}

		private void drawDot(Graphics graphics, float x, float y, float radius, bool on) {
			Brush col;
			if(on) col = Brushes.Black;
			else col = Brushes.White;
			// The radius argument becomes the ellipse's width and height, so it is the dot's
			// diameter.
			graphics.FillEllipse(col, x, y, radius, radius);
		}

		// va da y ad y+h
		private void drawSegment(Graphics graphics, float x, float y, float width, float height, bool on, bool straight, bool type, bool begintip, bool endtip) {
			Brush col;
			// Unlit segments are filled white, the colour updateDisplayList clears to.
			if(on) col = Brushes.Black;
			else col = Brushes.White;
			// straight means a hexagon along an axis, otherwise a diagonal strip; for straight
			// ones type true is vertical and false horizontal.
			if(straight) {
				float d;

				if(type) {
					// Tan of 45 degrees is 1, so d is half the width and the ends bevel at 45
					// degrees; a 10 px vertical narrows to its point over 5 px.
					d=(float)Math.Tan(Math.PI/4)*(width/2);
					PointF[] punti = new PointF[6];
					punti[0] = new PointF(x + 0, y + d); //sx, alto
					punti[1] = new PointF(x + width/2, y + (begintip?0:d)); //centro, alto
					punti[2] = new PointF(x + width, y + d); //dx, alto
					punti[3] = new PointF(x + width, y + height-d); //dx, basso
					punti[4] = new PointF(x + width/2, y + height - (endtip?0:d)); //centro, basso
					punti[5] = new PointF(x + 0, y + height-d); //sx, basso
					graphics.FillPolygon(col, punti);
				} else {
					d=(float)Math.Tan(Math.PI/4)*(height/2);
					PointF[] punti = new PointF[6];
					punti[0] = new PointF(x + d, y + 0); //sinistra, alto
					punti[1] = new PointF(x + width-d, y + 0); //destra, alto
					// On a horizontal, endtip shapes the right end and begintip the left; false
					// moves that end's middle point in by d, making the end flat.
					punti[2] = new PointF(x + width-(endtip?0:d), y + height/2); //destra, centro
					punti[3] = new PointF(x + width-d, y + height); //destra, basso
					punti[4] = new PointF(x+d, y + height); //sinistra, basso
					punti[5] = new PointF(x + (begintip?0:d), y + height/2); //sinistra, centro
					graphics.FillPolygon(col, punti);
				}
			}else {
				float s;
				float s1;
				float s2;
				// s is the diagonal's angle from horizontal; s1 sets the strip's horizontal extent
				// along top and bottom, s2 its vertical extent along the sides. For an 18.5 by 49
				// box s is about 1.21 rad, s1 about 9.4, s2 about 10.4.
				s=(float)Math.Abs(Math.Atan2(height, width));
				s1=(float)Math.Sin(s)*thickness;
				s2=(float)Math.Cos(s)+thickness;
				// type true runs from bottom-left to top-right, as for segJ and segM; false from
				// top-left to bottom-right, as for segH and segK.
				if(type) {
					PointF[] punti = new PointF[6];
					punti[0] = new PointF(x+0, y+height);
					punti[1] = new PointF(x+0, y+height-s2);
					punti[2] = new PointF(x+width-s1, y+0);
					punti[3] = new PointF(x+width, y+0);
					punti[4] = new PointF(x+width, y+s2);
					punti[5] = new PointF(x+s1, y+height);
					graphics.FillPolygon(col, punti);
				}else {
					PointF[] punti = new PointF[6];
					punti[0] = new PointF(x+0, y+0);
					punti[1] = new PointF(x+s1, y+0);
					punti[2] = new PointF(x+width, y+height-s2);
					punti[3] = new PointF(x+width, y+height);
					punti[4] = new PointF(x+width-s1, y+height);
					punti[5] = new PointF(x+0, y+s2);
					graphics.FillPolygon(col, punti);
				}
			}
		}

		private void panel_a_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			skew(e.Graphics, this.angle);
			// Integer arithmetic: a width of 109 gives 109*8/10 = 87.
			updateDisplayList(e.Graphics, panel_a.ClientSize.Width*8/10, panel_a.ClientSize.Height);
			// Re-encoding after drawing makes _Segments match the flags that were just painted.
			this.EncodeSegmenti();
		}



		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only when called with disposing true.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel_a = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panel_a
			// 
			this.panel_a.BackColor = System.Drawing.Color.White;
			this.panel_a.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_a.Location = new System.Drawing.Point(0, 0);
			this.panel_a.Name = "panel_a";
			this.panel_a.Size = new System.Drawing.Size(109, 148);
			this.panel_a.TabIndex = 0;
			this.panel_a.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_a_Paint);
			// 
			// Display16Segmenti
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.Controls.Add(this.panel_a);
			this.Name = "Display16Segmenti";
			this.Size = new System.Drawing.Size(109, 148);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
