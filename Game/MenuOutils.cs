/*
 * Immediate-mode GUI helpers: grid and neighbour-rect arithmetic, mouse hover tests in GUI
 * coordinates, a right-aligned label, two grayscale texture builders, and Traceur, a layout
 * builder. Each Tracer call runs caller-supplied content twice. In the measuring pass every
 * control only adds its height to size.y. In the drawing pass every control gets the next strip of
 * recGrow as rec. All of Traceur's delegate fields are bound to the constructing object, whose
 * methods act on whatever t points to, so Div and Mesurer can swap a clone in as the live state
 * and restore it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MenuOutils
{
	/// <summary>
	/// Last mouse position seen by HoverIn, in GUI coordinates; one value is shared by every
	/// HoverIn call, whatever rect it tested.
	/// </summary>
	static Vector3 exMouse = new Vector3();
	[System.NonSerialized]
	public static Material grayscaleMat; 

	/// <summary>
	/// Lays count square cells row by row, ncols per row; wid is the step between cells (cell plus
	/// one padding), taken as the smaller of the horizontal and vertical steps so every row fits.
	/// Example: width 320, margin 10, padding 10, 3 columns gives (320-20-20)/3+10 ≈ 103.3 if the
	/// height allows, so cells of ≈93.3 start at x+10, x+113.3 and x+216.7. ncols must be positive;
	/// zero throws on the integer division.
	/// </summary>
	public static Rect[] SquareGrid(Rect rec, int count, int ncols, float margin, float padding)
	{
		Rect[] recs = new Rect[count];
		// Rounds up: 7 items in 3 columns need 3 rows.
		int nlines= (count+ncols-1)/ncols;
		float wid= padding+(rec.width -margin*2-(ncols-1)*padding)/ncols;
		float hei= padding+(rec.height -margin*2-(nlines-1)*padding)/nlines;
		wid = Mathf.Min(wid,hei);
		for(var i=0;i<count;i++)
		{
			recs[i] = new Rect(rec.x+margin+wid*(i%ncols),rec.y+margin+wid*(i/ncols),wid-padding,wid-padding);
		}
		return recs;
	}
	/// <summary>
	/// Same placement as SquareGrid, but width and height steps stay separate, so cells stretch to
	/// fill rec.
	/// </summary>
	public static Rect[] RectGrid(Rect rec, int count, int ncols, float margin, float padding)
	{
		Rect[] recs = new Rect[count];
		int nlines= (count+ncols-1)/ncols;
		float wid= padding+(rec.width -margin*2-(ncols-1)*padding)/ncols;
		float hei= padding+(rec.height -margin*2-(nlines-1)*padding)/nlines;
		for(var i=0;i<count;i++)
		{
			recs[i] = new Rect(rec.x+margin+wid*(i%ncols),rec.y+margin+hei*(i/ncols),wid-padding,hei-padding);
		}
		return recs;
	}
	public static Rect RectBottom(Rect recPrev, int height) => new Rect(recPrev.x, recPrev.y + recPrev.height, recPrev.width, height);
	public static Rect RectRight(Rect recPrev, int width) => new Rect(recPrev.x + recPrev.width, recPrev.y, width, recPrev.height);

	public static bool HoverIn (Rect rec)
	{
		var mo = Input.mousePosition;
		// Input.mousePosition counts y from the bottom of the screen while GUI rects count from
		// the top.
		mo.y = Screen.height-mo.y;
		bool val = false;
		// True only on the call where the mouse has just crossed into rec, that is, the position
		// stored by the previous call was outside it.
		if(rec.Contains(mo) && !rec.Contains(exMouse)) val = true;
		exMouse = mo;
		return val;
	}
	public static bool Hovered (Rect rec)
	{
		var mo = Input.mousePosition;
		mo.y = Screen.height-mo.y;
		return rec.Contains(mo);
	}
	
	
	public static void GuiLabelRight(Rect rec, string s, string style)
	{
		// The style object belongs to the shared skin, so its alignment is put back after drawing
		// to leave other labels using it unaffected.
		var myStyle = GUI.skin.GetStyle(style);
		var a = myStyle.alignment;
		myStyle.alignment =  TextAnchor.MiddleRight;
		GUI.Label(rec,s,style);
		myStyle.alignment = a;
	}
	
	/// <summary>
	/// GPU variant: blits tex through the material loaded from Resources into a new RenderTexture
	/// of the same size, caching the material in grayscaleMat after the first load; returns null
	/// for no texture and tex itself when the material can't be loaded.
	/// </summary>
	public static Texture CreateGrayscaleTexture_1 (Texture tex)
	{
		if(!tex) return null;
		if(!grayscaleMat) grayscaleMat = (Material)Resources.Load("Materials/Grayscale");
		if(!grayscaleMat) return tex;
		var xt = new RenderTexture(tex.width,tex.height,24,RenderTextureFormat.Default, RenderTextureReadWrite.sRGB);
		xt.Create();
		Graphics.Blit(tex, xt, grayscaleMat);
		Debug.Log("MenuOutils.CreateGrayscaleTexture() : Blit!");
		return xt;
	}	
	/// <summary>
	/// CPU variant for Texture2D only (anything else gives null): each pixel becomes the plain mean
	/// of r, g and b with alpha kept, e.g. (0.9, 0.3, 0.0, 1) becomes (0.4, 0.4, 0.4, 1).
	/// </summary>
	public static Texture CreateGrayscaleTexture (Texture tex)
	{
		if(!tex || !(tex is Texture2D)) return null;
		var texx = tex as Texture2D;
		var xt = new Texture2D(tex.width,tex.height);
		var setPix = new Color[tex.width*tex.height];
		var getPix = texx.GetPixels();
		for(var i=0;i<setPix.Length;i ++)
		{
			var c = getPix[i];
			var g = (c.r+c.g+c.b)/3; 
			setPix[i] = new Color(g,g,g,c.a);
		}
		xt.SetPixels(setPix);
		xt.Apply();
		return xt;
	}


	[System.Serializable]
	public class Traceur
	{
		/// <summary>
		/// The layout state currently in use: the object itself, or a clone swapped in by Div or
		/// Mesurer while nested content runs.
		/// </summary>
		[System.NonSerialized]
		public Traceur t;

		/// <summary>
		/// size.x is the block width; size.y accumulates the height reserved so far in the current
		/// pass.
		/// </summary>
		public Vector2 size;
		public Vector2 trans;
		/// <summary>
		/// 0 stacks controls downward, 1 places them side by side.
		/// </summary>
		public int direction;
		public Vector2 _padding;
		public Vector2 _margin;
		/// <summary>
		/// rec is the area the current control draws into; recGrow is the last strip handed out,
		/// from which the next one is placed.
		/// </summary>
		public Rect rec;
		public Rect recGrow;
		/// <summary>
		/// draw is false in the measuring pass and true in the drawing pass; changed reports
		/// whether the last control changed its value.
		/// </summary>
		public bool draw;
		public bool changed;
	    public delegate void Grow_dlg(int d);
        public Grow_dlg grow;
        public delegate void Space_dlg(Vector2 margin);
        public Space_dlg space;
        public delegate void Padding_dlg(int d);
        public Padding_dlg padding;
        public delegate void Margin_dlg(int d);
        public Margin_dlg margin;
        public delegate void Vertical_dlg();
        public Vertical_dlg vertical;
        public delegate void Horizontal_dlg();
        public Horizontal_dlg horizontal;
        public delegate void Titre_dlg(string s);
        public Titre_dlg titre;
        public delegate void LineBreak_dlg();
        public LineBreak_dlg lineBreak;
		[System.NonSerialized]
		public static  Texture ConfirmIcon;
        public delegate bool Toggle_RetBool_dlg(bool b, string s);
        public Toggle_RetBool_dlg toggle;
        public delegate string TextField_RetString_dlg(string val, string s);
        public TextField_RetString_dlg textField;
		/// <summary>
		/// Bouton's pressed state from its previous call, keyed by label, so buttons with the same
		/// label share one entry.
		/// </summary>
		Dictionary<string,bool> wasClicked = new Dictionary<string,bool>();
        public delegate bool Bouton_RetBool_dlg(string s);
        public Bouton_RetBool_dlg bouton;
        public delegate float Slider_RetFloat_dlg(string s, float f, float min, float max);
        public Slider_RetFloat_dlg slider;
		public delegate void Contenu_dlg();
		public delegate void Div_dlg(Contenu_dlg contenu);
		[System.NonSerialized]
		public Div_dlg div;
		
		/// <summary>
		/// Every delegate is bound to this object's methods; clones made by MemberwiseClone copy
		/// these fields, so calls through them still reach this object, whose methods work on t.
		/// </summary>
		public Traceur(Vector2 trans, int width)
		{

			grow = new Grow_dlg(Grow);
			space = new Space_dlg(Space);
			padding= new Padding_dlg(Padding);
			margin= new Margin_dlg(Margin);
			vertical= new Vertical_dlg(Vertical);
			horizontal= new Horizontal_dlg(Horizontal);		
			titre= new Titre_dlg(Titre);
			lineBreak= new LineBreak_dlg(LineBreak);
			toggle= new Toggle_RetBool_dlg(Toggle);
			textField= new TextField_RetString_dlg(TextField);
			bouton = new Bouton_RetBool_dlg(Bouton);
			slider= new Slider_RetFloat_dlg(Slider);
			div = new Div_dlg(Div);

			this.trans=trans;
			size = new Vector2(width,0);
			rec = new Rect(trans.x,trans.y,size.x,size.y);
			recGrow = rec;
			
			draw = false;
			changed = false;
				
			t = this;
		}
		
		public virtual void Grow(int d)
		{
			
			if(t.direction==0) t.size.y += d;
			// A row keeps its block's width and is as high as its highest control.
			else			t.recGrow.height = t.size.y = Mathf.Max(t.size.y, d);

			
			// While measuring only the height counts; no rect is placed.
			if(!t.draw) return;
			
			// Going down, the next strip is d high directly under the previous one; in a row it is
			// d wide to its right, at the row's height.
			t.recGrow = t.direction==0?MenuOutils.RectBottom(t.recGrow,d):RectRight(t.recGrow,d);
			t.rec = t.recGrow;
				
				
			
		}
		
		public virtual void Space(Vector2 margin)
		{
			t.rec.x += margin.x;
			t.rec.y += margin.y;
			t.rec.width -= 2*margin.x;
			t.rec.height -= 2*margin.y;
		}
		
		/// <summary>
		/// Reserves room for one control: leading padding, then d, along the current direction.
		/// Example going down with _padding.y 4: Draw(16) adds 20 to size.y. Only in the drawing
		/// pass does it inset rec by _margin and return true, so controls skip their GUI calls
		/// while measuring.
		/// </summary>
		public virtual bool Draw(int d)
		{
			t.grow((int)(t.direction==0?t._padding.y:t._padding.x)); ///padding au début de chaque control
			t.grow(d);
			if(t.draw) 
			{
			 	t.space(t._margin);
				return true;
			}
			return false;
		}
		
		public virtual void Padding(int d)
		{
			if(t.direction==0) t._padding.y = d;
			else			t._padding.x = d;			
		}
		public virtual void Margin(int d)
		{	
			if(t.direction==0) t._margin.y = d;
			else			t._margin.x = d;
		}
		public virtual void Vertical() => t.direction = 0;
		// A row starts at the block's left edge, under the last strip.
		public virtual void Horizontal() { t.direction = 1; t.recGrow = new Rect(t.recGrow.x, t.recGrow.y + t.recGrow.height, 0, 0); }
		
		//Controls
		
		public virtual void Titre(string s)
		{
			if(!Draw(16)) return;
			GUI.Label(t.rec,s.ToUpper(), "LabelCenterSmall");	
		}
		
		public virtual void LineBreak()
		{
			// Takes a 12-high strip but draws only a 4-high bar starting 4 below its top.
			if(!Draw(12)) return;
			t.rec.y+=4;
			t.rec.height = 4;
			GUI.Box(t.rec,string.Empty, "LineBreak");
		}
		
		
		
		
		
		public virtual bool Toggle(bool b,string s)
		{
			if(!ConfirmIcon) ConfirmIcon = (Texture)Resources.Load("Textures/UI/Button_CheckActive");
			// While measuring, the value passes through unchanged.
			if(!Draw(32)) return b;	
			t.rec.y+=8;
			t.rec.height = 16;
			t.rec.x+=16;
			t.rec.width-=32;
			GUI.Label(t.rec,s, "LabelTinyGrey");
			t.rec.x-=16;
			t.rec.y-=4;
			t.rec.width = 24;
			// Puts the 24-square box so its right edge lies recGrow.width - 8 past the inset left
			// edge; the check icon is then drawn 4 inside the box.
			t.rec.x+= (t.recGrow.width-t.rec.width-8);
			t.rec.height = 24;
			var val = GUI.Toggle(t.rec,b,string.Empty,"Frame");
			t.rec.x+=4;
			t.rec.width-=8;
			t.rec.y+=4;
			t.rec.height-=8;
			if(val) GUI.DrawTexture(t.rec,ConfirmIcon);
			t.changed = (val!=b);
			
			return val;			
		}
		
		
		public virtual string TextField(string val,string s)
		{
			if(!Draw(24)) return val;  //17+4+3

			t.rec.x+=16;
			t.rec.width-=32;

			// The label is sized to its own text so the field starts 8 after it and takes the rest
			// of the strip less 32.
			var w = GUI.skin.GetStyle("LabelTinyGrey").CalcSize(new GUIContent(s+":"));
			t.rec.width =  w.x;
			GUI.Label(t.rec,s+":", "LabelTinyGrey");

			t.rec.x+= (w.x+8);
			t.rec.width =  t.recGrow.width-32-w.x;
			var res = GUI.TextField(t.rec,val!=null?val:string.Empty);
			t.changed = (res!=val);
			return res;
		}
		
		/// <summary>
		/// Returns true on every frame the mouse is held over it, not once per click; changed turns
		/// true on its press and on its release (each label keeps its own state).
		/// </summary>
		public virtual bool Bouton(string s)
		{
			if(!Draw(48)) return false;
			t.rec.x+=16;
			t.rec.width-=32;
			t.rec.y+=4;
			t.rec.height-=8;
			var hover = (MenuOutils.Hovered(t.rec));
			var desable = false;
			// Pressed means hovered with the left button held; the box style follows pressed, then
			// hovered, then default.
			var active = hover && Input.GetMouseButton(0);
			if(desable) GUI.Box(t.rec,string.Empty,"BoxDisabled");
			else if(active) GUI.Box(t.rec,string.Empty,"BoxActive");
			else if(hover) GUI.Box(t.rec,string.Empty,"BoxHover");
			else GUI.Box(t.rec,string.Empty);
			
			
			
			
			t.rec.y-=6;
			GUI.Label(t.rec,s.ToUpper(),!desable? "LabelCenterSmall": "LabelCenterSmallDisabled");
			
			bool was;
			wasClicked.TryGetValue(s, out was);
			t.changed = (was!=active);

			wasClicked[s] = active;
			return active;
		}
		
		public virtual float Slider(string s,float f,float min, float max)
		{
			if(!Draw(48)) return f;
			t.rec.y+=8;
			t.rec.height = 16;
			t.rec.x+=16;
			t.rec.width-=32;
			if(t.draw) GUI.Label(t.rec,s+":", "LabelTinyGrey");
			
			// Ranges inside 0..1 show a percentage (0.25 gives "25%"); any other range shows the
			// raw value (3.5 gives "3.5").
			var value = !(min>=0 && max<=1)?"" + f : "" + Mathf.Round(100*f)+"%";
			MenuOutils.GuiLabelRight(t.rec,value,"LabelTiny");
			
			t.rec.y+=12;
			t.rec.height = 12;
			t.rec.y+=12;
			t.rec.height = 12;
			var val = GUI.HorizontalSlider(t.rec, f, min,max);
			t.changed = (f!=val);
			return val;
		}
		
		/// <summary>
		/// Runs nested content on a clone with its own height count, then grows the enclosing state
		/// by that height. While measuring it hands off to Mesurer; while drawing, grow(0) places a
		/// zero-height strip below the last one, whose corner and width become the clone's origin
		/// and width for Rendre. Example: one Titre with _padding.y 4 measures 4+16+4 = 24, so the
		/// parent advances 24.
		/// </summary>
		public virtual void Div(Contenu_dlg contenu) //sub traceur permet d'overwriter partout ex en while
		{
			var buff = t;
			t = (Traceur)t.MemberwiseClone();
			t.size.y = 0;
			if(!t.draw) Mesurer(contenu);
			else
			{
				t.grow(0);
				t.trans = new Vector2(t.recGrow.x,t.recGrow.y);
				t.size.x = t.recGrow.width;
			
				Rendre(contenu);
			}
			var res = t.size.y;
			t = buff;
			t.grow(((int)(res)));
		}	
		
		/// <summary>
		/// A clone with draw off and height 0 runs the content and adds a trailing padding; the
		/// previous state then grows by the total and the clone's rect changes are dropped.
		/// </summary>
		public virtual void Mesurer(Contenu_dlg contenu)
		{
			var buff = t;
			t = (Traceur)t.MemberwiseClone();
			t.draw = false;
			t.changed=false;
			t.size.y=0;
			contenu();
			t.grow(((int)t._padding.y));
			var res = t.size.y;
			t = buff;
			t.grow(((int)(res)));
		}
		
		/// <summary>
		/// Drawing pass on t itself: the strip restarts at trans with zero height, and draw stays
		/// true afterwards.
		/// </summary>
		public virtual void Rendre(Contenu_dlg contenu)
		{
			t.size.y=0;
			t.recGrow = new Rect(t.trans.x,t.trans.y,t.size.x,t.size.y);
			t.draw = true;
			t.changed=false;
			contenu();
			t.grow(((int)t._padding.y));
		}
		
		/// <summary>
		/// Measures first so the background box matches the content, draws that box before the
		/// controls so they appear over it, then draws them; direction is restored because the
		/// content may switch to Horizontal.
		/// </summary>
		public virtual void Tracer(Contenu_dlg tout)
		{
			size.y = 0;
			int sens = direction;
			Mesurer(tout);
			rec = new Rect(trans.x,trans.y,size.x,size.y);
			GUI.Box(rec,string.Empty);
			Rendre(tout);
			direction = sens;
		}
	}
}
