using System;
using System.IO;

/// <summary>
/// The SaveStrategy category's default strategy. It answers Neo.Signal("OnSave") (as GameMode
/// does) by writing the game into Info/Sauvegarde/&lt;level folder name&gt;/: the level's files,
/// and Monde_Voxels.json with every cell changed since the level was made. That folder then
/// loads as a saved game, alone (Architecte.Jouer("", folder)) or over its map.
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
		Architecte.logger.Info("SaveStrategy.OnSave() " + dossier);
	}
}
