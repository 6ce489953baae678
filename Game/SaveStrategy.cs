using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using static System.FormattableString;

/// <summary>
/// The SaveStrategy category's default strategy. It answers Neo.Signal("OnSave") (after GameMode,
/// which prepares its settings) by writing the game into Info/Sauvegarde/&lt;level folder name&gt;/:
/// the level's files, Monde_Voxels.json with every cell changed since the level was made,
/// Monde_Objets.json with the structures standing, and what LoadStrategy.LoadPartie reads back:
/// Monde_Groupes (a task group's line each, Groupe.GetData, without its workers: the units are not
/// saved, and Groupe.Load needs the workers it names), Monde_Garnottes (a piece of debris a
/// line: "type x y z") and Monde_Mode.json (the game mode's [JsonProperty] settings). That folder
/// then loads as a saved game, alone (Architecte.Jouer("", folder)) or over its map.
/// </summary>
public class SaveStrategy : Strategy
{
	public static new Type GetCategorie()
	{
		return typeof(SaveStrategy);
	}

	public virtual void OnSave()
	{
		string dossier = "Info/Sauvegarde/" + Path.GetFileName(Architecte.niveau.TrimEnd('/')) + "/";
		Directory.CreateDirectory(dossier);
		foreach (string f in Directory.GetFiles(Architecte.niveau))
			if (Path.GetFullPath(f) != Path.GetFullPath(dossier + Path.GetFileName(f))) File.Copy(f, dossier + Path.GetFileName(f), true);
		File.WriteAllBytes(dossier + "Monde_Voxels.json", Architecte.GetVoxelsDelta());
		File.WriteAllText(dossier + "Monde_Objets.json", ObjetDynamiques.GetDataList());
		File.WriteAllLines(dossier + "Monde_Groupes", Groupe.liste.Select(g => Regex.Replace(Groupe.GetData(g), " Bricktron \\d+", "")).Where(l => l != string.Empty));
		File.WriteAllLines(dossier + "Monde_Garnottes", Garnotte.GetDataList().Cast<GarnotteInfo>().Select(g => Invariant($"{g.type} {g.position.x} {g.position.y} {g.position.z}")));
		File.WriteAllText(dossier + "Monde_Mode.json", JsonConvert.SerializeObject(Neo.gameMode));
		Architecte.logger.Info("SaveStrategy.OnSave() " + dossier);
	}
}
