// The NGUI objects of the menu scenes, as their scene assets held them: a UI root whose camera turns
// the mouse into widget events (one unit a screen pixel from the bottom-left corner); a button is an
// object with a box collider on the UI layer and a background sprite whose scale is its size.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Ui
{
	public const int Layer = 5;

	/// <summary>"UI Root" (far from the world, out of its rays) with the UI camera and the anchor that
	/// the widgets go under.</summary>
	public static Transform Root()
	{
		var root = new GameObject("UI Root");
		root.transform.position = new Vector3(-100000, 0, 0);
		var camera = Obj("UI Camera", root.transform, 0, 0).AddComponent<UICamera>();
		camera.transform.localPosition = new Vector3(0, 0, -100);
		camera.eventReceiverMask = 1 << Layer;
		return Obj("Anchor", root.transform, 0, 0).AddComponent<UIAnchor>().transform;
	}

	static HashSet<string> shown = new HashSet<string>();

	/// <summary>For the Player's --ui output: the NGUI labels with text that appeared ("+ path: text")
	/// or went ("- ...") since the last call; a label shows when its object is active.</summary>
	public static string Changes()
	{
		var now = new HashSet<string>();
		foreach (UILabel l in Object.FindObjectsOfType(typeof(UILabel)))
			if (l.text != "") now.Add(Path(l.transform) + ": " + l.text);
		string r = string.Join("\n", now.Except(shown).Select(s => "+ " + s).Concat(shown.Except(now).Select(s => "- " + s)));
		shown = now;
		return r;
	}

	static string Path(Transform t) { return t.parent == null || t.parent.name == "UI Root" ? t.name : Path(t.parent) + "/" + t.name; }

	public static GameObject Obj(string name, Transform parent, float x, float y, bool active = true)
	{
		var g = new GameObject(name);
		g.SetActive(active);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	public static T Widget<T>(string name, Transform parent, float x, float y, float w, float h) where T : UIWidget
	{
		GameObject g = Obj(name, parent, x, y);
		g.transform.localScale = new Vector3(w, h, 1);
		return g.AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, float x, float y, string text)
	{
		UILabel l = Widget<UILabel>(name, parent, x, y, 1, 1);
		l.text = text;
		return l;
	}

	public static GameObject Button(string name, Transform parent, float x, float y, float w, float h, string text = null)
	{
		GameObject g = Obj(name, parent, x, y);
		g.layer = Layer;
		g.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		Widget<UISprite>("Fond", g.transform, 0, 0, w, h);
		if (text != null) Label("Label", g.transform, 0, 0, text);
		return g;
	}

	/// <summary>A click on the button calls target.message() (UICallMethod2).</summary>
	public static GameObject Call(GameObject button, MonoBehaviour target, string message)
	{
		var call = button.AddComponent<UICallMethod2>();
		call.target = target;
		call.message = message;
		return button;
	}

	/// <summary>A debug switch (the menus' UIButtonToggle1): a click flips target's bool named member.</summary>
	public static GameObject Toggle(string name, Transform parent, float x, float y, MonoBehaviour target, string member)
	{
		GameObject b = Button(name, parent, x, y, 70, 40, name);
		var property = b.AddComponent<UIPropertyVariable1>();
		property.target = target;
		property.name = member;
		b.AddComponent<UIButtonToggle1>().property = property;
		return b;
	}

	/// <summary>The UI sounds: a sound player for each of select, rollover, slide in and slide out.</summary>
	public static UIPlaySound1 Sounds()
	{
		var sound = new GameObject("Sons UI").AddComponent<UIPlaySound1>();
		JoueurDeSon[] sons = new[] { "Menu_Select", "Menu_Rollover", "Menu_Slide_In", "Menu_Slide_Out" }.Select(e =>
		{
			var son = Obj(e, sound.transform, 0, 0).AddComponent<JoueurDeSon>();
			son.evenement = e;
			return son;
		}).ToArray();
		sound.sonSelect = sons[0];
		sound.sonRollover = sons[1];
		sound.sonSlideIn = sons[2];
		sound.sonSlideOut = sons[3];
		return sound;
	}

	/// <summary>"Tooltip" (found by name by UIShowTooltip1) and its box, with an arrow per direction.</summary>
	public static void Tooltip(Transform ui)
	{
		GameObject holder = Obj("Tooltip", ui, 0, 0, false);
		var box = Obj("Box", holder.transform, 0, 0).AddComponent<UITooltip1>();
		box.background = Widget<UISprite>("Fond", box.transform, 0, 0, 160, 60);
		box.title = Label("Titre", box.transform, 0, 20, "");
		box.content = Label("Texte", box.transform, 0, 0, "");
		for (int i = 0; i < 4; i++) box.arrows[i] = Widget<UISprite>("Fleche" + (UITooltip1.ArrowDir)i, box.transform, 0, 0, 8, 8).gameObject;
		var tooltip = holder.AddComponent<Tooltip>();
		tooltip.tooltip = box;
		tooltip.enabled = false;
		holder.SetActive(true);
		box.Hide();
	}

	/// <summary>The hot corner (top left) whose hover slides in the tool row built from MainMenu's
	/// entries; the row is laid out, and kept open while hovered, by its organizer.</summary>
	static void HotCorner(Transform ui, GameObject options, UIPlaySound1 sound)
	{
		GameObject prefabs = Obj("Prefabs", ui, 0, 0, false);
		GameObject bouton = IconButton("Bouton", prefabs.transform, 0, 0);
		bouton.AddComponent<UICallCondition1>();
		GameObject coin = IconButton("Coin", ui, 20, 748);
		GameObject outils = Obj("Outils", ui, -400, 748);
		outils.layer = Layer;
		outils.AddComponent<BoxCollider>().center = new Vector3(0, 0, 1);
		outils.AddComponent<UIGrid>().cellWidth = 40;
		outils.AddComponent<UIHoverOther1>().target = coin;
		var organizer = outils.AddComponent<UIMenuOrganizer1>();
		organizer.appendTo = outils;
		organizer.mainButton = coin;
		organizer.colliderPadding = new Vector2(8, 8);
		organizer.tooltipRelativePosition = new Vector2(0, -30);
		var glisse = outils.AddComponent<TweenRelativePosition>();
		glisse.delta = new Vector3(460, 0, 0);
		glisse.duration = 0.2f;
		glisse.enabled = false;
		outils.AddComponent<UIButtonTween>().tweenTarget = outils;
		var activate = coin.AddComponent<UIButtonActivate1>();
		activate.target = outils;
		activate.delay = 0.5f;
		activate.sound = sound;
		var menu = coin.AddComponent<MainMenu>();
		menu.menuOptions = options;
		var builder = coin.AddComponent<UIMenuBuilder1>();
		builder.buttonPrefab = bouton;
		builder.appendTo = outils;
		builder.hoverRetarget = coin;
		builder.mainButton = coin;
		builder.menuScript = menu;
	}

	static GameObject IconButton(string name, Transform parent, float x, float y)
	{
		GameObject b = Button(name, parent, x, y, 32, 32);
		var set = b.AddComponent<UISetTexture1>();
		set.textureReceiver = Widget<UITexture>("Icone", b.transform, 0, 0, 32, 32).gameObject;
		set.iconSize = UISetTexture1.IconSize._32x32;
		b.AddComponent<UIShowTooltip1>().delay = 0.5f;
		return b;
	}

	/// <summary>The settings ("Settings") and their owner UIMainMenu1 ("Menu"), which applies the stored
	/// volumes at start and on Apply; the UI sounds, the tooltip, the list source; the menus (in the
	/// title scene the title menus and the welcome disclaimer, in the game only the options) and the
	/// hot corner, whose Options entry opens those options. Returns the owner.</summary>
	public static UIMainMenu1 Reglages(Transform ui, bool titre)
	{
		var settings = new GameObject("Settings").AddComponent<UISettings1>();
		UIPlaySound1 sound = Sounds();
		var menu = new GameObject("Menu").AddComponent<UIMainMenu1>();
		menu.settings = settings;
		Tooltip(ui);
		var source = new GameObject("Listes").AddComponent<SourceDeListes>();
		UISubmenu1 principal = Principal(ui);
		menu.objDisplay = titre ? Menus(principal, settings, menu, source, sound)
			: Options(Submenu("Options", principal.root, principal, 300, 560), principal.root, settings, menu, source, sound);
		HotCorner(ui, menu.objDisplay, sound);
		if (titre) Disclaimer(ui, settings, menu, sound);
		return menu;
	}

	/// <summary>"Menus" (kept inside the screen's margins) and its top submenu, Principal.</summary>
	static UISubmenu1 Principal(Transform ui)
	{
		Transform menus = Obj("Menus", ui, 0, 0).transform;
		menus.gameObject.AddComponent<UIAutoMove1>();
		var principal = Obj("Principal", menus, 180, 560).AddComponent<UISubmenu1>();
		principal.root = menus;
		return principal;
	}

	/// <summary>The title menus: Principal (play; load, shown when there are saved games; options;
	/// quit), the browser of levels and saved games, and the options. Returns the options' display.</summary>
	static GameObject Menus(UISubmenu1 principal, UISettings1 settings, UIMainMenu1 menu, SourceDeListes source, UIPlaySound1 sound)
	{
		Transform menus = principal.root;
		var grille = principal.gameObject.AddComponent<UIGrid>();
		grille.maxPerLine = 1;
		grille.cellHeight = 50;
		UISubmenu1 navigateur = Submenu("Navigateur", menus, principal, 300, 560);
		UISubmenu1 options = Submenu("Options", menus, principal, 300, 560);
		SubmenuButton("Jouer", principal.transform, 0, 0, principal, navigateur, sound).AddComponent<UISubmenuParams1>().command = "Niveaux";
		GameObject charger = SubmenuButton("Charger", principal.transform, 0, -50, principal, navigateur, sound);
		charger.AddComponent<UISubmenuParams1>().command = "Sauvegarde";
		var condition = principal.gameObject.AddComponent<UISubmenuCondition1>();
		condition.target = source;
		condition.condition = "ADesParties";
		condition.objDisplay = charger;
		condition.grid = grille;
		SubmenuButton("Options", principal.transform, 0, -100, principal, options, sound);
		Call(Button("Quitter", principal.transform, 0, -150, 160, 40, "Quitter"), menu, "Exit");
		Browser(navigateur, settings, source, sound);
		return Options(options, menus, settings, menu, source, sound);
	}

	/// <summary>A submenu whose content (hidden until it opens) slides 20 units right as it opens.</summary>
	static UISubmenu1 Submenu(string name, Transform menus, UISubmenu1 up, float x, float y)
	{
		var s = Obj(name, menus, x, y).AddComponent<UISubmenu1>();
		s.root = menus;
		s.up = up;
		var glisse = Obj("Contenu", s.transform, -20, 0, false).AddComponent<TweenRelativePosition>();
		glisse.delta = new Vector3(20, 0, 0);
		glisse.duration = 0.2f;
		glisse.enabled = false;
		s.tweener = glisse;
		return s;
	}

	static GameObject SubmenuButton(string name, Transform parent, float x, float y, UISubmenu1 up, UISubmenu1 down, UIPlaySound1 sound)
	{
		GameObject b = Button(name, parent, x, y, 160, 40, name);
		var sb = b.AddComponent<UISubmenuButton1>();
		sb.up = up;
		sb.down = down;
		sb.sound = sound;
		return b;
	}

	/// <summary>A list filled from the source into a grid (perLine items a row) in the submenu's content.</summary>
	static UIMenuPopulator1 List(UISubmenu1 menu, GameObject prefab, GameObject filler, int perLine, float w, float h, UISettings1 settings, SourceDeListes source)
	{
		Transform c = menu.tweener.transform;
		GameObject grille = Obj("Grille", c, w / 2, -h / 2);
		grille.layer = Layer;
		var grid = grille.AddComponent<UIGrid>();
		grid.maxPerLine = perLine;
		grid.cellWidth = w + 10;
		grid.cellHeight = h + 10;
		var p = c.gameObject.AddComponent<UIMenuPopulator1>();
		p.populator = source;
		p.container = grille.transform;
		p.menu = menu;
		p.prefab = prefab;
		p.prefabFiller = filler;
		p.settings = settings;
		p.grid = grid;
		return p;
	}

	/// <summary>The browser: thumbnails three a row (with fillers), and the info box of the one
	/// selected, with load, delete, and rename to the typed name.</summary>
	static void Browser(UISubmenu1 navigateur, UISettings1 settings, SourceDeListes source, UIPlaySound1 sound)
	{
		Transform c = navigateur.tweener.transform;
		Transform prefabs = Obj("Prefabs", c, 0, 0, false).transform;
		GameObject vignette = Button("Vignette", prefabs, 0, 0, 150, 120);
		var item = vignette.AddComponent<UIThumbnailItem1>();
		item.thumbnail = Widget<UITexture>("Image", vignette.transform, 0, 15, 140, 80);
		item.thumbnailMissing = Widget<UITexture>("Manquante", vignette.transform, 0, 15, 140, 80);
		item.title = Label("Titre", vignette.transform, 0, -35, "");
		item.desc1 = Label("Date", vignette.transform, 0, -50, "");
		item.checkbox = Obj("Coche", vignette.transform, 60, 45).AddComponent<UICheckbox>();
		GameObject vide = Widget<UISprite>("Vide", prefabs, 0, 0, 150, 120).gameObject;
		UIMenuPopulator1 populator = List(navigateur, vignette, vide, 3, 150, 120, settings, source);
		var infos = Obj("Infos", c, 600, -100).AddComponent<UIThumbnailInfoBox1>();
		infos.populator = populator;
		infos.container = Obj("Cadre", infos.transform, 0, 0).transform;
		Widget<UISprite>("Fond", infos.transform, 0, 0, 180, 200);
		infos.title = Label("Titre", infos.container, 0, 60, "");
		infos.desc1 = Label("Date", infos.container, 0, 40, "");
		infos.command1 = Callback("Charger", infos.container, -45, -20, "onLoad", populator, sound);
		infos.command2 = Callback("Supprimer", infos.container, 45, -20, "onDelete", populator, sound);
		Callback("Renommer", infos.container, 45, -60, "onRename", populator, sound);
		GameObject nom = Button("Nom", infos.container, -45, -60, 80, 30);
		populator.newNameLabel = nom.AddComponent<UIInput>().label = Label("Texte", nom.transform, 0, 0, "");
	}

	static UICallbackButton1 Callback(string name, Transform parent, float x, float y, string callback, UIMenuPopulator1 populator, UIPlaySound1 sound)
	{
		var b = Button(name, parent, x, y, 80, 30, name).AddComponent<UICallbackButton1>();
		b.callback = callback;
		b.populator = populator;
		b.sound = sound;
		return b;
	}

	/// <summary>The options: the four volumes, three switches, the server address, the game mode (a
	/// drop-down list), Apply (stores them, then applies the volumes and flags) and Back.</summary>
	static GameObject Options(UISubmenu1 options, Transform menus, UISettings1 settings, UIMainMenu1 menu, SourceDeListes source, UIPlaySound1 sound)
	{
		Transform c = options.tweener.transform;
		var widgets = new List<MonoBehaviour>();
		string[] cles = { "volumeUI", "volumeSon", "volumeMusique", "volumeAmbiance", "volumeMute", "debugMode", "welcomeDisclaimers", "multiplayerIP" };
		for (int i = 0; i < cles.Length; i++)
		{
			GameObject ligne = Obj(cles[i], c, 0, -40 * i);
			Label("Titre", ligne.transform, 50, 0, cles[i]);
			GameObject champ = Button("Champ", ligne.transform, 200, 0, i < 4 ? 100 : i < 7 ? 20 : 160, 20);
			UIInputWidget1 w;
			if (i < 4)
			{
				var slider = ligne.AddComponent<UIInputSlider1>();
				slider.slider = champ.AddComponent<UISlider>();
				slider.data = Label("Valeur", ligne.transform, 280, 0, "");
				slider.percent = true;
				w = slider;
			}
			else if (i < 7)
			{
				var checkbox = ligne.AddComponent<UIInputCheckbox1>();
				checkbox.checkbox = champ.AddComponent<UICheckbox>();
				w = checkbox;
			}
			else
			{
				var text = ligne.AddComponent<UIInputText1>();
				text.input = champ.AddComponent<UIInput>().label = Label("Texte", champ.transform, 0, 0, "");
				w = text;
			}
			w.settings = settings;
			w.name = cles[i];
			widgets.Add(w);
		}
		UISubmenu1 liste = Submenu("ListeModes", menus, options, 0, 190);
		GameObject mode = SubmenuButton("Mode", c, 150, -370, options, liste, sound);
		var choix = Obj("Choix", mode.transform, 0, 0).AddComponent<UIInputList1>();
		choix.data = Label("Valeur", choix.transform, 0, 0, "");
		choix.menusRoot = menus;
		choix.menuUp = options;
		choix.populatorRoot = liste.transform;
		choix.populatorMenu = liste;
		choix.populatorScript = source;
		GameObject ligneModele = Button("Choix", Obj("Prefabs", liste.tweener.transform, 0, 0, false).transform, 0, 0, 120, 30);
		ligneModele.AddComponent<UITextItem1>().title = Label("Titre", ligneModele.transform, 0, 0, "");
		choix.populator = List(liste, ligneModele, null, 1, 120, 30, settings, source);
		choix.populator.command = "modeDeJeu";
		choix.populator.mode = "Sandbox,Survival,Arena";
		widgets.Add(choix);
		GameObject appliquer = Button("Appliquer", c, 80, -320, 120, 30, "Appliquer");
		var apply = appliquer.AddComponent<UIApplyButton1>();
		apply.targets = widgets.ToArray();
		apply.settings = settings;
		foreach (string m in new[] { "AppliquerVolumeMute", "AppliquerDebugMode", "AppliquerDisclaimers" }) Call(appliquer, menu, m);
		Call(Button("Retour", c, 220, -320, 120, 30, "Retour"), menu, "ReturnToGame");
		return c.gameObject;
	}

	/// <summary>The welcome disclaimer (hidden until the options' owner shows it): "OK" closes it,
	/// "Ne plus afficher" also stores welcomeDisclaimers false (the scene asset's handlers).</summary>
	static void Disclaimer(Transform ui, UISettings1 settings, UIMainMenu1 menu, UIPlaySound1 sound)
	{
		var dialog = Obj("Avertissement", ui, 512, 384, false).AddComponent<UIDisclaimerDialog1>();
		menu.objDisclaimer = dialog.gameObject;
		Widget<UISprite>("Fond", dialog.transform, 0, 0, 400, 200);
		Label("Texte", dialog.transform, 0, 40, "Prototype : sauvegardez souvent.");
		dialog.command1 = CommandButton("OK", dialog.transform, -80, "OK", sound);
		dialog.command2 = CommandButton("Masquer", dialog.transform, 80, "Ne plus afficher", sound);
		dialog.on1 = () => dialog.gameObject.SetActive(false);
		dialog.on2 = () =>
		{
			settings.p["welcomeDisclaimers"] = false;
			menu.AppliquerDisclaimers();
			dialog.gameObject.SetActive(false);
		};
	}

	/// <summary>The game's sound and menus (ui: Root()'s anchor): the loading screen (its owner under
	/// "Jeu", where Architecte.Jouer's signal reaches it; its panel fades when the terrain is ready)
	/// and the scoreboard with its round timer and a row prefab.</summary>
	public static void InGame(GameObject jeu, Transform ui)
	{
		new GameObject("Son").AddComponent<SonEmbiants>();
		GameObject panneau = Obj("Chargement", ui, 512, 384);
		Widget<UISprite>("Fond", panneau.transform, 0, 0, 1024, 768);
		Label("Texte", panneau.transform, 0, 0, "Chargement...");
		var chargement = Obj("Chargement", jeu.transform, 0, 0).AddComponent<UILoadingScreen1>();
		chargement.objPanel = panneau;
		chargement.tweenerFade = panneau.AddComponent<UITweener>();
		chargement.tweenerFade.duration = 0.5f;
		chargement.tweenerFade.enabled = false;
		var scores = Obj("Scores", ui, 880, 740).AddComponent<UIScoreMenu1>();
		scores.objDisplay = Obj("Affichage", scores.transform, 0, 0);
		scores.grid = Obj("Joueurs", scores.objDisplay.transform, 0, -30).AddComponent<UIGrid>();
		scores.grid.maxPerLine = 1;
		scores.grid.cellHeight = 24;
		scores.timer = Obj("Minuterie", scores.objDisplay.transform, 0, 0).AddComponent<UITimer1>();
		Label("Title", scores.timer.transform, -60, 0, "");
		Label("Time", scores.timer.transform, 40, 0, "");
		Widget<UITexture>("Texture", scores.timer.transform, -110, 0, 16, 16);
		scores.criticalRemaining = 10;
		scores.regularColor = Color.white;
		scores.criticalColor = Color.red;
		GameObject ligne = Obj("Joueur", Obj("Prefabs", ui, 0, 0, false).transform, 0, 0);
		ligne.AddComponent<UIPlayerInfo1>();
		Widget<UISprite>("TabColor", ligne.transform, -110, 0, 8, 20);
		Label("PlayerName", ligne.transform, -60, 0, "");
		Label("Data1_Text", ligne.transform, 20, 0, "");
		Label("Data2_Text", ligne.transform, 70, 0, "");
		scores.playerInfoPrefab = ligne;
	}

	static UICommandButton1 CommandButton(string name, Transform parent, float x, string text, UIPlaySound1 sound)
	{
		GameObject b = Button(name, parent, x, -60, 140, 30);
		var command = b.AddComponent<UICommandButton1>();
		command.label = Label("Label", b.transform, 0, 0, "");
		command.text = text;
		command.sound = sound;
		return command;
	}
}
