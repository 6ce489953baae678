using UnityEngine;

/// <summary>
/// The mouse in the game view (a component on "Jeu"). actif: the player is in the world (no menu or
/// text field holds the input), so the camera keys and the picking work. prioriteAuxPersonnages:
/// clicks go to the units first, so selecting a build group keeps its last block tool.
/// Each frame the ray under the mouse is walked cell by cell up to the first cell that is filled,
/// holds a ghost or a unit (cible), the empty cell before it being devant. Then:
///   left click, block tool (BoutonOutil.OutilActif): a ghost of its type at devant (a digging
///   ghost at cible) when Neo's build strategy permits it there (a dig asks for type 0), its pair
///   or structure laid along the camera's right, put in a build group;
///   left click, other tool: a unit joins the active group, a ghost is selected with its group, a
///   group's beacon selects the group; right click on a beacon recalls the workers to it;
///   T toggles the block or ghost at cible; Ctrl+Z / Ctrl+Y undo and redo the toggles.
/// Clicks below TaskbarMenu.hauteur (the taskbar) are the taskbar's, those on a menu widget
/// (UICamera.hoveredObject) the menu's; the sharing screen (MainMenu.afficherDropbrix) takes them all.
/// </summary>
public class Picking : MonoBehaviour
{
	public static bool actif = true;
	public static bool prioriteAuxPersonnages;
	public static int cible = -1, devant = -1;

	void Update()
	{
		if (!Architecte.commence || !actif || MainMenu.afficherDropbrix || !Camera.main) return;
		Ray rayon = Camera.main.ScreenPointToRay(Input.mousePosition);
		cible = devant = -1;
		for (float d = 0; d < 200 && cible < 0; d += 0.1f)
		{
			int i = Voxel.GetScalaire(rayon.origin + rayon.direction * d);
			Voxel v = Architecte.GetVoxel(i, false);
			if (v != null && (v.check || v.cubeFantome != null || v.brixtron)) cible = i;
			else if (cible < 0) devant = i;
		}
		bool ctrl = Input.GetKey(KeyCode.LeftControl);
		if (ctrl && Input.GetKeyDown(KeyCode.Z) && CubeFantome.toggleDid.Count > 0) CubeFantome.ToggleUndo();
		if (ctrl && Input.GetKeyDown(KeyCode.Y) && CubeFantome.toggleToDo.Count > 0) CubeFantome.ToggleDo();
		if (cible < 0 || Input.mousePosition.y < TaskbarMenu.hauteur || UICamera.hoveredObject) return;
		if (Input.GetKeyDown(KeyCode.T)) CubeFantome.ToggleFantome(cible);
		Voxel voxel = Architecte.GetVoxel(cible);
		BaliseAI balise = null;
		foreach (Groupe g in Groupe.liste) if (Groupe.Exists(g) && g.balise && (g.balise.index == cible || g.balise.index == devant)) balise = g.balise;
		if (Input.GetMouseButtonDown(1) && balise) Groupe.SystemeDeRappel.RecallWorkers(balise.transform.position, balise.rayon + 3);
		if (!Input.GetMouseButtonDown(0)) return;
		int type = CubeFantome.GetTypeDeBloc(BoutonOutil.OutilActif);
		if (Outil.isBloc(BoutonOutil.OutilActif))
		{
			bool anti = Voxel.tableau[type].anti == 1;
			int a = anti ? cible : devant;
			if (a < 0 || Architecte.GetVoxel(a).cubeFantome != null || anti && !voxel.check || !Neo.GetBuildStrategy().GetPermission(a, anti ? 0 : type)) return;
			Vector3 droite = Camera.main.transform.right;
			int b = a + (Mathf.Abs(droite.x) >= Mathf.Abs(droite.z) ? (droite.x < 0 ? -1 : 1) : (droite.z < 0 ? -Voxel.forward : Voxel.forward));
			Joueur joueur = AIGlobal.joueur[0];
			CubeFantome fantome = new CubeFantome(a, b, type, joueur);
			joueur.cubeFantome.Unshift(fantome);
			CubeFantome.AjoutStandard(fantome);
		}
		else if (voxel.brixtron && Groupe.Exists(Groupe.actif)) Groupe.actif.Ajout(voxel.brixtron);
		else if (voxel.cubeFantome != null)
		{
			Groupe.Selectionner(voxel.cubeFantome.groupe);
			voxel.cubeFantome.Selectionner();
		}
		else if (balise)
		{
			balise.etaitSelectionnee = true;
			Groupe.Selectionner(balise.groupe);
		}
	}
}
