/*
 * In-game command console drawn from OnGUI. Shift+F10 toggles it, Enter evaluates the typed text
 * with the UnityScript Evaluator and appends the echo and result to the output log, and
 * Shift+Up/Down walks the command history. Start disables the component, so OnGUI, and the console
 * with it, runs only after something enables it again. The evaluator's domain, imports and
 * assembly references come from this class through IEvaluationDomainProvider.
 */
using UnityEngine;
using UnityScript.Scripting;

[System.Serializable]
public class MiniConsole : MonoBehaviour, IEvaluationDomainProvider
{

	public bool actif = false;
	public string text = "";
	public string @out = "";
	/// <summary>
	/// History whose last entry is the line being typed; prevFocus indexes the entry shown.
	/// </summary>
	public Classeur<string> prevCommands = new Classeur<string>(new string[]{"",""});
	public int prevFocus;
	
	public MiniConsole()
	{
		prevFocus = prevCommands.Count-1;
	}

	public virtual void Start()
	{
		enabled =  false;
	}

	
	public virtual void Update()
	{
	}
	
	/// <summary>
	/// Flags from the previous OnGUI event, compared with the current one so a repeated key event
	/// doesn't act twice.
	/// </summary>
	bool exKopen;
	bool exEnter;
	bool exUp;
	bool exDown;	

	
	/// <summary>
	/// Set once a command is accepted; the next non-empty text the TextArea returns is wiped,
	/// dropping what the Enter key left in the fresh line.
	/// </summary>
	bool clearIn;
	
	Vector2 scrollPos = Vector2.zero;
	
	EvaluationDomain evaluationDomain;
	
	[System.Serializable]
	public class EvalContext : EvaluationContext
	{
		public bool refocus;
		public bool shift;
		public bool kopen;
		public bool up;
		public bool down;
		public bool accept;
		public bool enter;
		public object res;
		public Rect rec;
		public Vector2 centre;
		public Vector2 taille;
		public int scrollLines;
		public float lineH;
		public bool scroll;
		public Rect scrollRec;
		
		public EvalContext(IEvaluationDomainProvider container) : base(container)
		{
		}
		public EvalContext()
		{
		}
	}
	
	public virtual void OnGUI()
	{
		var h = new EvalContext(this);
		h.refocus = false;
		h.shift = Event.current.shift;		
		h.kopen = Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.F10;
		if(h.shift && h.kopen && !exKopen)
		{
			actif = !actif;
			h.refocus = true;
		}
		exKopen = h.kopen;
		if(!actif) return;
		h.up = Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.UpArrow;		
		h.down = Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.DownArrow;
		if(h.shift && h.up && !exUp)
		{
			prevFocus = Mathf.Max(0,prevFocus-1);
			text = prevCommands[prevFocus];
			h.refocus = true;
		}
		if(h.shift && h.down && !exDown)
		{
			prevFocus = Mathf.Min(prevCommands.Count-1,prevFocus+1);
			text = prevCommands[prevFocus];
			h.refocus = true;
		}
		
		h.accept = false;
		h.enter = Event.current.Equals(Event.KeyboardEvent ("return"));
		if(!h.shift && h.enter && !exEnter && text!="")
		{
			h.res = null;
			@out += "> "+text+"\n";
			
			
			try
			{
			h.res = Evaluator.Eval(h, text);
			@out += "<color=#c0ff80ff>"+h.res+"</color>\n\n";
			}
			catch (System.Exception ex)
			{
				Donnees.LogWarning(ex);
				h.res = "Error.";
				@out += "<color=#ffc080ff>"+h.res+"</color>\n\n";
			}
			
			// The accepted text replaces the in-progress slot, a new empty slot is appended and
			// focus moves to it.
			prevCommands[prevCommands.Count-1] = text;
			prevCommands.Add("");
			prevFocus = prevCommands.Count-1;
			text = "";			
			clearIn = true;
			h.accept = true;
		}
		
		exEnter = h.enter;
		
		h.rec = new Rect();
		h.centre = new Vector2(Screen.width/2,Screen.height/2);
		h.taille = new Vector2(Screen.width-100,Screen.height-100);
		// The panel is the screen less 50 on each side; the input takes its top third and the log
		// the lower two thirds, each inset 10. Example: on 1100x800 the panel is 1000x700 at
		// (50,50), and the input is 980 by about 213 at (60,60).
		h.rec = new Rect(h.centre.x-h.taille.x/2,h.centre.y-h.taille.y/2,h.taille.x,h.taille.y);
		h.rec.y+=10;
		h.rec.height/=3;
		h.rec.height-=20;
		h.rec.x+=10;
		h.rec.width-=20;
		
		if(h.refocus) GUI.SetNextControlName("a");	
		text = GUI.TextArea(h.rec,text);
		if(text!="" && clearIn) 
		{
			text = "";
			clearIn = false;
		}
		// While the newest slot is shown it mirrors the live text, so browsing away and back
		// restores the draft.
		if(prevFocus==prevCommands.Count-1) prevCommands[prevCommands.Count-1] = text;
		
		if(h.refocus) GUI.FocusControl("a");
		
		h.rec = new Rect(h.centre.x-h.taille.x/2,h.centre.y-h.taille.y/2,h.taille.x,h.taille.y);
		h.rec.y+=10+h.rec.height/3;		
		h.rec.height*=2f/3;
		h.rec.height-=20;
		h.rec.x+=10;
		h.rec.width-=20;


		// The log scrolls once its line count times the text-area line height exceeds the area;
		// content is narrowed 20 for the scrollbar and jumps to the bottom after each accepted
		// command.
		h.scrollLines = @out.Split("\n"[0]).Length ;
		h.lineH = GUI.skin.textArea.lineHeight;
		h.scroll = h.scrollLines*h.lineH>h.rec.height;
		if(h.scroll)
		{
			h.scrollRec = new Rect(0,0,h.rec.width-20,h.scrollLines*h.lineH);
			if(h.accept) scrollPos.y = h.scrollRec.height - h.rec.height;
			scrollPos = GUI.BeginScrollView(h.rec,scrollPos,h.scrollRec);
			h.rec = h.scrollRec;
		}

		GUI.skin.textArea.richText = true;
		GUI.TextArea(h.rec,@out);

		if(h.scroll) GUI.EndScrollView();
	}
	
	public virtual void Main() {}
	
	public virtual EvaluationDomain GetEvaluationDomain()
	{
		// Created on first request and reused for later evaluations.
		return evaluationDomain ?? (evaluationDomain = new EvaluationDomain());
	}
	
	public virtual string[] GetImports()
	{
		return new string[]{"UnityEngine", "System.Collections"};
	}
	
	public virtual System.Reflection.Assembly[] GetAssemblyReferences()
	{
		return EvalAssemblyReferences.Value;
	}
	
}
