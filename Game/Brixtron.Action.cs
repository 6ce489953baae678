/*
 * Runs one unit's behaviour as an endless coroutine: on each physics step it reads the array at
 * the head of the instruction queue, whose element 0 names an order and whose later elements are
 * that order's arguments, and carries the order out, yielding while turns, animations and timed
 * waits play out. An order leaves the queue by RemoveAt, by ClearInstructions, or by a call to
 * Oublie with its name, and the next pass then picks up whatever is at the head. Bag contents,
 * chargement, the concept flags, index and several locals persist across passes and are read by
 * later orders. When the unit is not Actif, the loop handles free fall or the phased-out state
 * instead.
 */
using System.Collections;
using UnityEngine;

public partial class Brixtron : MonoBehaviour
{
	/// <summary>
	/// Meant to be started with StartCoroutine and never returns, because the loop has no exit.
	/// Locals declared before the loop keep their values between passes, so roche, point or cible
	/// left by one order are still set when the next pass begins.
	/// </summary>
	public IEnumerator Action()
	{
		// contexte is handed to the VerificationFleche and RelaisArrachage callbacks, so they
		// share its valeur, cible and touche fields with this loop.
		ContexteAction contexte = new ContexteAction();
		int liberte = 0;
		ObjetDynamique cible = null;
		float delai = 0;
		contexte.valeur = 0;
		contexte.cible = null;
		// Holds a Couper order while a Deplacement to the tree is queued ahead of it.
		UnityScript.Lang.Array instructionReportee = null;
		Vector3 point = default(Vector3);
		Roche roche = null;
		Voxel voisin = null;
		CubeFantome fantome = null;
		int voxelChoisi = 0;
		int decalage = 0;
		ArbreCoupe arbre = null;
		Catapulte catapulte = null;

		while (true)
		{
			// Waiting first means the first order is handled after one fixed update, and at most
			// one order is started per pass; some orders then keep the coroutine inside their own
			// loops for many steps.
			yield return new WaitForFixedUpdate();

			observateur.Log("action", "dernier loop", Mathf.FloorToInt(Time.time));
			observateur.Log("action", "instructions", "qte : " + instructions.length);
			if (instructions.length != 0)
				observateur.Log("instructions", "quoi", ArgumentInstruction(0));
			// Unless a move is in progress, the reserved cells are rebuilt from the current index
			// alone on every pass.
			if (!concept.ContainsKey("En train de gerer un deplacement"))
				casesReservees = QuickList(index);

			if (Actif())
			{
				observateur.Log("action", "etat", "actif");
				// Clear suite a une deconnection du serveur
				if (mode == "Clear")
				{
					// The queue is emptied once and mode reset to an empty string, so a later pass
					// does not clear the queue again.
					ClearInstructions();
					mode = "";
				}
				if (instructions.length != 0)
				{
					// The `as string` cast turns a non-string head into null, which matches no
					// branch and falls through to the final else, where it is logged and removed.
					string ordre = ArgumentInstruction(0) as string;

					// Changement de mode manuel
					if (ordre == "Mode")
					{
						// If the strategy refuses the mode, nothing is removed and the same Mode
						// order is tried again on every fixed update until it is accepted or
						// replaced.
						if (Neo.GetGameplayStrategy().AcceptMode(this, (string)ArgumentInstruction(1)))
						{
							mode = (string)ArgumentInstruction(1);
							instructions.RemoveAt(0);
							logger.Debug("Instruction de changement de mode : " + mode + ", " + instructions.length);
							Neo.Relais(RelaisChangementMode, 0);
						}
					}
					else if (ordre == "Deplacement")
					{
						// Si l'on veut se deplacer, on cesse par toutes les conditions (stop)
						if (concept.ContainsKey("stop deplacement"))
							concept.Remove("stop deplacement");
						// The Deplacement order is neither carried out nor removed here: the loop
						// only yields for as long as the movement flag stays set in concept.
						while (concept.ContainsKey("En train de gerer un deplacement"))
							yield return new WaitForSeconds(0);
					}
					else if (ordre == "Prendre")
					{
						logger.Info("Instruction de prendre, accepte:" + ArgumentInstruction(1) + " item:" + ArgumentInstruction(2));
						bool retirer = true;
						// The take is refused when the unit is already loaded and its bag is full
						// or the item gives no garnottes, when the bag holds an exception item,
						// when the target is falsy or not reachable from index, or when cell
						// argument 3 is not placable. A refused order is still removed below.
						if ((chargement != 0 && (sac.plein || (Contenant.garnottes & Composant<AvecContenant>(ArgumentInstruction(2)).Donne()) == 0))
							|| (sac.contenu & Contenant.exception) != 0
							|| !Vrai(ArgumentInstruction(2))
							|| !Composant<AvecAcces>(ArgumentInstruction(2)).Accede(index)
							|| !Voxel.Placable(index, (int)ArgumentInstruction(3)))
						{
						}
						else if (!(ArgumentInstruction(2) is ObjetDynamique))
						{
							// A target that is not an ObjetDynamique cannot be taken; the order is
							// dropped too.
						}
						else
						{
							// The accepte mask from argument 1 chooses the path: without the
							// exception bit, the object's Prendre fills the bag; with it, a
							// Ramassable object under neo is held in socket 5, or a palette with
							// stock gives a new rock. accepte is reset to -1 after whichever
							// branch runs.
							ObjetDynamique objet = (ObjetDynamique)ArgumentInstruction(2);
							sac.accepte = (int)ArgumentInstruction(1);
							if ((sac.accepte & Contenant.exception) == 0)
							{
								// Prendre returns a Paire, or null, which is forwarded to nearby
								// players in multiplayer so they show the same equipment.
								Paire paire = (Paire)objet.Prendre(sac, isMine());
								// Dire aux player proches de s'equiper
								if (isMine() && Neo.modeMP && paire != null)
									spawn.owner.EquipEntity(spawn.viewID, 0, paire.a, paire.b);
								// chargement copies the bag contents so later orders that test
								// chargement == 0, such as Poser, Briser and Couper, treat the
								// unit as loaded.
								chargement = sac.contenu;
								SetMeshChargement(chargement);
								son.Generique("Bricktron_Grabs_Object");
							}
							else if (objet.CheckTag("Ramassable") && (objet.transform.parent == neo.transform || objet.transform.parent.parent == neo.transform))
							{
								if (isMine())
								{
									// Dire aux player proches de s'equiper
									if (Neo.modeMP)
										spawn.owner.EquipEntity(spawn.viewID, 1, sac.accepte, objet.spawn.viewID);
									// The bag is emptied before the picked object is stored, the
									// object's behaviour is disabled, and it is snapped to socket
									// 5 with a zero local position.
									sac.Vider();
									sac[sac.accepte] = objet;
									Component ramasse = (Component)sac[sac.accepte];
									((Behaviour)ramasse).enabled = false;
									ramasse.transform.parent = socket[5].transform;
									ramasse.transform.localPosition = Vector3.zero;
									sac.contenu = sac.accepte;
									logger.Info("Ramasse " + sac.accepte + ", contiens " + sac.contenu);
									SetMeshChargement(chargement);
								}
							}
							else if (objet.GetType() == typeof(PaletteScript) && ((PaletteScript)objet).stoque.ContiensTu(4, 10) && isMine())
							{
								// Si l'objet a ramasser est une Palette de Matiere Premiere
								PaletteScript palette = (PaletteScript)objet;
								// The rock is created at the cell above the unit. In multiplayer
								// the loop waits until it has a non-zero view id, because
								// EquipEntity sends that id to the peers.
								roche = Roche.Nouvelle(index + Voxel.up);
								if (Neo.modeMP)
								{
									while (roche.spawn == null || roche.spawn.viewID == 0)
										yield return new WaitForFixedUpdate();
									spawn.owner.EquipEntity(spawn.viewID, 1, sac.accepte, roche.spawn.viewID);
								}
								// The same pair (4, 10) tested with ContiensTu is withdrawn here,
								// and the palette display is refreshed.
								palette.stoque.Retrait(4, 10);
								palette.Afficher();
								sac.Vider();
								sac[sac.accepte] = roche;
								roche.enabled = false;
								roche.transform.position = transform.TransformPoint(Vector3.forward);
								roche.transform.parent = socket[5].transform;
								roche.transform.localPosition = Vector3.zero;
								sac.contenu = sac.accepte;
								logger.Info("Ramasse " + sac.accepte + ", contiens " + sac.contenu);
								SetMeshChargement(chargement);
							}
							// Pour eviter de faire un placement, et user de l'animation qui va avec
							sac.accepte = -1;
						}
						// retirer stays true on every path, so Oublie("Prendre") is called after
						// any outcome.
						if (retirer)
							Oublie("Prendre");
					}
					else if (ordre == "Poser")
					{
						fantome = (CubeFantome)ArgumentInstruction(1);
						// An anti ghost, which removes a block, needs empty hands, and a normal
						// ghost needs a load; with chargement 0 and anti true, (true == true)
						// passes. The ghost must also pass its validity, stability, support and
						// placement checks.
						if ((chargement == 0) == fantome.anti && fantome.CheckValide() && fantome.CheckStable() && fantome.CheckSupportFantome() && fantome.Placable(index))
						{
							// The destruction path first turns toward the ghost's first cell, then
							// hammers in 0.833 s + 0.333 s cycles.
							if (fantome.anti)
							{
								// Animation de destruction
								while (instruction == "Poser" && fantome != null && !Rotation(fantome.cases[0]))
									yield return new WaitForFixedUpdate();
								while (instruction == "Poser" && fantome != null)
								{
									brixtron.animation.CrossFade("hammer");
									yield return new WaitForSeconds(0.833f);
									son.Generique("Bricktron_Hits_Surface", Voxel.GetSurface(Architecte.GetVoxel(fantome.a).info));
									// Hammering stops when the order changes, the ghost is gone or
									// no longer valid or anti, the voxel at fantome.a is
									// invincible, or its Dommage() call returns true.
									if (instruction != "Poser" || fantome == null || !fantome.CheckValide() || !fantome.CheckAnti() || Architecte.GetVoxel(fantome.a).invincible || Architecte.GetVoxel(fantome.a).Dommage())
									{
										Idle();
										break;
									}
									yield return new WaitForSeconds(0.333f);
								}
							}
							else if (isMine())
							{
								// Only the owning side places the block: peers are told to
								// unequip, then Poser consumes the bag before it is emptied.
								if (Neo.modeMP)
									spawn.owner.UnequipEntity(spawn.viewID, sac.contenu, 1);
								chargement = 0;
								son.Generique(!fantome.anti ? "Bricktron_Places_Block" : "Bricktron_Destroys_Surface", Voxel.GetSurface(index));
								fantome.Poser(sac);
								sac.Vider();
								SetMeshChargement(chargement);
							}
						}
						// Removed whether or not a block was placed or destroyed.
						Oublie("Poser");
					}
					else if (ordre == "Briser")
					{
						// Briser has two cases. If the target cell holds an obstacle object that
						// accepts the cell, that object is hit. Otherwise the voxel itself is
						// hammered, provided it, or the alternative cell in argument 2, is checked
						// and placable.
						if (chargement == 0 && Vrai(Architecte.GetVoxel((int)ArgumentInstruction(1)).obstacle) && Architecte.GetVoxel((int)ArgumentInstruction(1)).obstacle.Check((int)ArgumentInstruction(1)))
						{
							int compteur = 0;
							// The turn toward the obstacle is capped at 0.5 s of fixed steps: with
							// a fixedDeltaTime of 0.02, it stops after 25 steps even if the unit
							// is not facing the cell.
							while (!(compteur * Time.fixedDeltaTime >= 0.5f) && instructions.length != 0 && object.Equals(ArgumentInstruction(0), "Briser") && !Rotation((int)ArgumentInstruction(1)))
							{
								observateur.Log("action", "dernier Briser", "phase E");
								yield return new WaitForFixedUpdate();
								compteur++;
							}
							cible = Architecte.GetVoxel((int)ArgumentInstruction(1)).obstacle;
							// compteur is reused to count hits that did no damage because the
							// target is neither a GameComponent with vie nor Endommagable.
							compteur = 0;
							while (instruction == "Briser" && cible != null)
							{
								brixtron.animation.CrossFade("hammer");
								yield return new WaitForSeconds(0.833f);
								if (instruction == "Briser" && cible != null)
								{
									son.Generique("Bricktron_Hits_Surface", "Wood");
									// Only damageable targets receive a Dommage message of 1,
									// naming this unit's gameObject as the sender and its position
									// as the origin.
									if (cible is GameComponent && Vrai(((GameComponent)cible).vie) || cible is Endommagable)
									{
										// Le solmerex est le createur, et celui qui provoque le dommage
										Neo.Message(cible, "Dommage", new Boo.Lang.Hash
										{
											{ "qte", 1 },
											{ "expediteur", gameObject },
											{ "origine", transform.position }
										});
									}
									else
										compteur++;
								}
								yield return new WaitForFixedUpdate();
								// Argument 1 must still be an int, because every following lookup
								// casts it.
								if (instruction != "Briser" || ArgumentInstruction(1).GetType() != typeof(int))
									break;
								// After three hits without effect, or once the cell no longer
								// holds a truthy obstacle, the unit goes idle and, while cible is
								// set, the cell's obstacle gameObject is removed through
								// Architecte and the cell's reference cleared.
								if (compteur >= 3 || !Vrai(Architecte.GetVoxel((int)ArgumentInstruction(1)).obstacle))
								{
									Idle();
									if (cible != null)
									{
										Architecte.RemoveComponent(Architecte.GetVoxel((int)ArgumentInstruction(1)).obstacle.gameObject);
										Architecte.GetVoxel((int)ArgumentInstruction(1)).obstacle = null;
									}
									break;
								}
								yield return new WaitForSeconds(0.333f);
							}
						}
						else if (chargement == 0
							&& ((Architecte.GetVoxel((int)ArgumentInstruction(1)).check && Voxel.Placable(index, (int)ArgumentInstruction(1)))
								|| (LongueurInstruction() > 2 && Architecte.GetVoxel((int)ArgumentInstruction(2)).check && Voxel.Placable(index, (int)ArgumentInstruction(2)))))
						{
							// Unlike the obstacle case, this turn has no time cap and lasts as
							// long as the order stays Briser.
							while (instruction == "Briser" && !Rotation((int)ArgumentInstruction(1)))
								yield return new WaitForFixedUpdate();
							while (instruction == "Briser")
							{
								brixtron.animation.CrossFade("hammer");
								yield return new WaitForSeconds(0.833f);
								// Units that are not Mechant only keep hitting a cell marked by an
								// anti ghost; Mechant units can hit any cell.
								if (instruction != "Briser" || (!Mechant() && (!Vrai(Architecte.GetVoxel((int)ArgumentInstruction(1)).cubeFantome) || !Architecte.GetVoxel((int)ArgumentInstruction(1)).cubeFantome.anti)))
									break;
								son.Generique("Bricktron_Hits_Surface", Architecte.GetVoxel((int)ArgumentInstruction(1)).GetSurface());
								// Integer damage: 2 per hit, divided by wallResistence for a
								// Mechant unit on a block whose resource is not 2, so a resistance
								// of 2 gives 1 and a resistance of 3 gives 0.
								int dommage = 2;
								if (ArgumentInstruction(1).GetType() != typeof(int))
									Debug.LogError(titNom + " veut briser un " + ArgumentInstruction(1).GetType() + " : " + ArgumentInstruction(1));
								// Cout si c'est un mur
								if (Mechant() && Voxel.tableau[Architecte.GetVoxel((int)ArgumentInstruction(1)).GetTypeBloc()].ressource != 2)
									dommage /= Neo.gameMode.wallResistence;
								// The hit is abandoned when the queue is empty or the order is
								// shorter than two elements, argument 1 is not an int, or the cell
								// is invincible.
								if (instructions.length == 0 || LongueurInstruction() < 2 || ArgumentInstruction(1).GetType() != typeof(int) || object.Equals(Architecte.GetVoxel((int)ArgumentInstruction(1)).invincible, true))
									break;
								// The loop ends when Dommage reports the block broken or the cell
								// stops being checked.
								if (Architecte.GetVoxel((int)ArgumentInstruction(1)).Dommage(dommage) || object.Equals(Architecte.GetVoxel((int)ArgumentInstruction(1)).check, false))
								{
									Idle();
									break;
								}
								yield return new WaitForSeconds(0.333f);
							}
						}
						// Briser ends by clearing the whole queue, not only its own entry, and
						// then waits on NetworkYield.
						ClearInstructions();
						yield return StartCoroutine(NetworkYield());
					}
					else if (ordre == "Deposer")
					{
						// A drop needs a non-empty bag and a target cell that is either placable
						// or 0.
						if (sac.contenu != 0 && (Voxel.Placable(index, (int)ArgumentInstruction(1)) || object.Equals(ArgumentInstruction(1), 0)))
						{
							if (isMine())
							{
								// Only the owning side turns toward the target and drops, and the
								// turn is skipped when the target is 0.
								contexte.valeur = (int)ArgumentInstruction(1);
								logger.Info(Voxel.GetVecteur(contexte.valeur) + " " + Voxel.GetVecteur(index));
								// Argument 0 drops the load where the unit stands: no cell to face.
								while (contexte.valeur != 0 && instructions.length != 0 && object.Equals(ArgumentInstruction(0), "Deposer") && !Rotation(contexte.valeur))
									yield return new WaitForSeconds(0);
								Deposer();
							}
						}
						// Removed even when the bag is empty or the target invalid, unless the
						// queue changed meanwhile.
						Oublie("Deposer");
					}
					else if (ordre == "Patrouille")
					{
						// Argument 2 is the number of patrol legs left; at 0 or below the order is
						// removed.
						if ((int)ArgumentInstruction(2) <= 0)
						{
							instructions.RemoveAt(0);
						}
						else
						{
							// When GetLiberte returns -1 or the current cell, there is nowhere to
							// walk and the order is dropped; it is also dropped when either end
							// cell is not walkable.
							liberte = Architecte.GetLiberte(index, (int)ArgumentInstruction(1));
							if (liberte == -1 || liberte == index)
							{
								instructions.RemoveAt(0);
							}
							else if (!Architecte.GetVoxel(index).Marchable() || !Architecte.GetVoxel(liberte).Marchable())
							{
								instructions.RemoveAt(0);
							}
							else
							{
								// After each walk, the count is decremented in the queued array
								// only if Patrouille is still the current order; a count of 3
								// gives three walks, and the fourth pass removes the order.
								yield return StartCoroutine(Deplacement(liberte, "walk"));
								if (instruction == "Patrouille")
									ChangerArgumentInstruction(2, (int)ArgumentInstruction(2) - 1);
							}
						}
					}
					else if (ordre == "Couper")
					{
						logger.Info("Brixtron.Action() 'Couper'");
						contexte.valeur = (int)ArgumentInstruction(1);
						// A tree 3 or more cells away in XZ is first reached on foot: the queue
						// becomes [Deplacement to the tree, the saved Couper], and anything queued
						// after Couper is discarded by the clear.
						if (Voxel.GetDistXZ(contexte.valeur, index) >= 3)
						{
							// Aller d'abord jusqu'a l'arbre
							instructionReportee = (UnityScript.Lang.Array)instructions[0];
							ClearInstructions();
							instructions.Add(new UnityScript.Lang.Array("Deplacement", contexte.valeur, false, 1));
							instructions.Add(instructionReportee);
						}
						else
						{
							bool dejaCoupe = false;
							// No tree at the cell, or a loaded unit, means no chopping; the order
							// is then removed below.
							if (Architecte.GetVoxel(contexte.valeur).arbre == 0 || chargement != 0)
							{
								logger.Info("Brixtron.Action() 'Couper' plus de chargement.");
							}
							else
							{
								animations.CrossFade("bucher");
								yield return new WaitForSeconds(0.8333f);
								arbre = null;
								// The owning side creates the ArbreCoupe. Other copies poll every
								// 0.8333 s until it appears in ArbreCoupe.liste under the tree's
								// cell.
								if (isMine())
								{
									logger.Debug("Brixtron.Action() je cree un ArbreCoupe.");
									// The cell is checked again after the swing wait, because the
									// tree may already have been cut during it.
									if (Architecte.GetVoxel(contexte.valeur).arbre == 0)
									{
										logger.Debug("Brixtron.Action() 'Couper' deja couper, rien a faire.");
										dejaCoupe = true;
									}
									else
									{
										arbre = ArbreCoupe.Nouveau(contexte.valeur);
										yield return new WaitForSeconds(0.8333f);
									}
								}
								else
								{
									logger.Debug("J'attends le remote player de creer mon ArbreCoupe...");
									while (!ArbreCoupe.liste.ContainsKey(contexte.valeur))
										yield return new WaitForSeconds(0.8333f);
									logger.Debug("remote player a creer mon ArbreCoupe.");
									GameObject objetArbre = ArbreCoupe.liste[contexte.valeur];
									arbre = (ArbreCoupe)objetArbre.GetComponent("ArbreCoupe");
								}
								if (!dejaCoupe)
								{
									// Each round is about 1.67 s and calls Frappe. Chopping
									// continues until pv reaches 0, or stops early if the order
									// changes or the unit ends up 3 or more XZ cells away.
									while (arbre.pv > 0)
									{
										animations.CrossFade("bucher");
										yield return new WaitForSeconds(0.8333f);
										arbre.Frappe(index);
										yield return new WaitForSeconds(0.8333f);
										if (instructions.length == 0 || !object.Equals(ArgumentInstruction(0), "Couper") || Voxel.GetDistXZ((int)ArgumentInstruction(1), index) >= 3)
											break;
									}
									// dernierArbre records the unit's own cell, not the tree's.
									dernierArbre = index;
								}
							}
							// When the tree was already cut, the order stays queued; the next pass
							// finds no tree and removes it.
							if (!dejaCoupe && instructions.length != 0)
								Oublie("Couper");
						}
					}
					else if (ordre == "Creuser")
					{
						// Creuser works on cell argument 2. It is refused when the cell is not
						// checked, is more than 1 XZ cell away, the bag is full, or, on the owning
						// side, the mine plan gives the cell operation 0.
						if (!Architecte.GetVoxel((int)ArgumentInstruction(2)).check
							|| Voxel.GetDistXZ(index, (int)ArgumentInstruction(2)) > 1
							|| sac.plein
							|| isMine() && groupe.mines.CheckCase((int)ArgumentInstruction(2)).operation == 0)
						{
						}
						else
						{
							// b is a field of the class and acts as the keep-digging flag for the
							// loop below; it is cleared once the cell's pv reaches 7.
							b = true;
							while (instructions.length != 0 && object.Equals(ArgumentInstruction(0), "Creuser") && !Rotation((int)ArgumentInstruction(2)))
								yield return new WaitForFixedUpdate();
							while (instructions.length != 0 && object.Equals(ArgumentInstruction(0), "Creuser") && b)
							{
								brixtron.animation.CrossFade("hammer");
								yield return new WaitForSeconds(0.833f);
								if (instructions.length == 0 || LongueurInstruction() < 3)
									break;
								son.Generique("Bricktron_Hits_Surface", Voxel.GetSurface(Architecte.GetVoxel((int)ArgumentInstruction(2)).info));
								if (object.Equals(Architecte.GetVoxel((int)ArgumentInstruction(2)).check, false) || Architecte.GetVoxel((int)ArgumentInstruction(2)).invincible)
									break;
								// pv counts up to a cap of 7: a block type below 8 gains 7 per
								// hit, so one hit finishes it, while other types gain 3, giving 3,
								// 6, 7 over three hits.
								Architecte.GetVoxel((int)ArgumentInstruction(2)).SetPv(Mathf.Min(7, Architecte.GetVoxel((int)ArgumentInstruction(2)).GetPv() + (Architecte.GetVoxel((int)ArgumentInstruction(2)).GetTypeBloc() < 8 ? 7 : 3)));
								if (object.Equals(Architecte.GetVoxel((int)ArgumentInstruction(2)).GetPv(), 7))
								{
									son.Generique("Bricktron_Destroys_Surface", Voxel.GetSurface(Architecte.GetVoxel((int)ArgumentInstruction(2)).info));
									b = false;
									break;
								}
								contexte.valeur = Voxel.tableau[Architecte.GetVoxel((int)ArgumentInstruction(2)).GetTypeBloc()].garnotte;
								Particules.Emettre("ParticulesGarnotte", Voxel.GetVecteur((int)ArgumentInstruction(2)), Quaternion.identity, 3);
								yield return new WaitForSeconds(0.333f);
							}
							// The removal only happens if the order is still Creuser and the cell
							// is still checked, not invincible and planned in the mines.
							if (instructions.length != 0
								&& object.Equals(ArgumentInstruction(0), "Creuser")
								&& Architecte.GetVoxel((int)ArgumentInstruction(2)).check
								&& !Architecte.GetVoxel((int)ArgumentInstruction(2)).invincible
								&& groupe.mines.CheckCase((int)ArgumentInstruction(2)).operation != 0)
							{
								contexte.valeur = Voxel.tableau[Architecte.GetVoxel((int)ArgumentInstruction(2)).GetTypeBloc()].garnotte;
								Particules.Emettre(Voxel.GetParticulesGarnotte(contexte.valeur), Voxel.GetVecteur((int)ArgumentInstruction(2)), Quaternion.identity, 3);
								// Reference aux garnottes
								if (isMine())
								{
									if (contexte.valeur == 0)
									{
										// C'est de la terre... pas de la matiere premiere
										Garnotte.Nouvelle((int)ArgumentInstruction(2), Architecte.GetVoxel((int)ArgumentInstruction(2)).GetTypeBloc() < 8 ? 7 - Mathf.RoundToInt(Mathf.Sqrt(UnityEngine.Random.value * 36)) : 10, 4);
									}
									else
										Garnotte.Nouvelle((int)ArgumentInstruction(2), 5, contexte.valeur);
									// Operation 255 only removes the block. Any other operation
									// keeps a face index in its low three bits (9 & 7 = 1), and
									// after the removal CubeFantome.Bloc is called with the cell,
									// its neighbour on that face, and the matching side.
									if (groupe.mines.CheckCase((int)ArgumentInstruction(2)).operation != 255)
									{
										Architecte.DeBloc(Voxel.GetVecteur((int)ArgumentInstruction(2)), false);
										CubeFantome.Bloc((int)ArgumentInstruction(2), (int)ArgumentInstruction(2) + Calcule.FaceIndexToScalaire(groupe.mines.CheckCase((int)ArgumentInstruction(2)).operation & 7), 31, 0, Voxel.CoteVers(Calcule.FaceIndexToScalaire(groupe.mines.CheckCase((int)ArgumentInstruction(2)).operation & 7)));
									}
									else
									{
										// On retire le cube
										Architecte.DeBloc(Voxel.GetVecteur((int)ArgumentInstruction(2)), false);
									}
									// The cell leaves the mine plan so it is not dug again.
									groupe.mines.RetraitCase((int)ArgumentInstruction(2));
								}
							}
						}
						if (instructions.length != 0)
							Oublie("Creuser");
					}
					else if (ordre == "Enfoncer")
					{
						cible = (ObjetDynamique)ArgumentInstruction(1);
						logger.Info("Enfoncer la porte " + cible + " " + Time.time);
						if (cible != null)
						{
							// Placable with distance 2 returns a cell next to the target's cases
							// to face, or 0 when none is in reach.
							contexte.valeur = Voxel.Placable(index, cible.GetCases(), 2);
							if (contexte.valeur == 0)
							{
								logger.Info("Se rend pas a la porte");
							}
							else
							{
								while (object.Equals(ArgumentInstruction(0), "Enfoncer") && !Rotation(contexte.valeur))
									yield return new WaitForFixedUpdate();
								logger.Info("Debut de l'animation " + Time.time);
								// Each blow is 0.6 s of windup, a Dommage of 4, then 0.733 s.
								// Blows repeat until the target's pv is 0 or less, the target is
								// gone or out of reach, or the order changes.
								while (object.Equals(ArgumentInstruction(0), "Enfoncer") && cible != null && cible.pv > 0)
								{
									animations.CrossFade("ShortBlow");
									yield return new WaitForSeconds(0.6f);
									if (cible == null || object.Equals(Voxel.Placable(index, cible.GetCases(), 2), 0))
										break;
									// Le solmerex est le createur, et celui qui provoque le dommage
									Neo.Message(cible, "Dommage", new Boo.Lang.Hash
									{
										{ "qte", 4 },
										{ "origine", transform.position },
										{ "expediteur", gameObject }
									});
									logger.Info("Enfoncer " + cible.pv + " - " + Time.time);
									yield return new WaitForSeconds(0.733f);
								}
							}
						}
						// Enfoncer clears the whole queue on every outcome.
						ClearInstructions();
					}
					else if (ordre == "Ajouter")
					{
						// Ajouter pours the bag into the target's container, and only when the
						// target is reachable and its container accepts at least one bit of the
						// bag's contents.
						if (sac.contenu == 0 || LongueurInstruction() <= 1 || !Vrai(ArgumentInstruction(1)))
						{
							// Condition d'arret de l'instruction
						}
						else if (sac.contenu != 0
							&& Vrai(ArgumentInstruction(1))
							&& Composant<AvecAcces>(ArgumentInstruction(1)).Accede(index)
							&& Vrai(Composant<AvecContenant>(ArgumentInstruction(1)))
							&& (Composant<AvecContenant>(ArgumentInstruction(1)).GetContenant().accepte & sac.contenu) != 0)
						{
							// Seulement si c'est une source d'energie
							if ((sac.contenu & 4) != 0)
								son.Generique("Bricktron_Fills_Palette");
							object objetCible = ArgumentInstruction(1);
							cible = objetCible as ObjetDynamique;
							Contenant contenant = Composant<AvecContenant>(objetCible).GetContenant();
							AvecReseau reseau = Composant<AvecReseau>(objetCible);
							// Each Paire (a, b) that fits is moved out of the bag and into the
							// container on the owning side. In multiplayer, the unit and the
							// target each report the change.
							var espace = sac.EspacePourTransvider(contenant);
							if (espace.length > 0)
							{
								foreach (Paire paire in espace)
								{
									if (isMine())
									{
										sac.Retrait(paire.a, paire.b);
										// Donne rapport au player des vidages
										if (Neo.modeMP)
											spawn.owner.UnequipEntity(spawn.viewID, paire.a, paire.b);
										// Ajoute de la matiere au volume du lieu
										contenant.Ajout(paire.a, paire.b);
										// Donne rapport a la cible des depots
										if (Neo.modeMP)
											reseau.spawn.owner.EquipEntity(reseau.spawn.viewID, EquipMode.EquipModeType, paire.a, paire.b);
										son.Generique("Bricktron_Places_Block");
									}
								}
							}
							// chargement is re-synced with the bag and forced to 0 once its volume
							// is 0 or less, so the carried mesh reflects what remains.
							chargement = sac.contenu;
							if (cible != null)
								cible.Afficher();
							if (sac.volume <= 0)
								chargement = 0;
							SetMeshChargement(chargement);
						}
						// Ajouter is always removed after one pass, whether or not anything was
						// transferred.
						instructions.RemoveAt(0);
					}
					else if (ordre == "Attaquer")
					{
						// Combat starts when the target Brixtron is within aptitudes.portee in XZ
						// and less than 2 levels apart in Y, or whenever EstSyncro() is true.
						bool finCombat = false;
						if (!Vrai(ArgumentInstruction(1)))
						{
							ClearInstructions();
						}
						else if (ArgumentInstruction(1).GetType() != typeof(Brixtron))
						{
							Debug.LogError(titNom + " a un cible invalide : " + ArgumentInstruction(1).GetType() + ", " + ArgumentInstruction(1));
						}
						else if (!((Voxel.GetDistXZ(((Brixtron)ArgumentInstruction(1)).index, index) > aptitudes.portee || Voxel.GetDistY(((Brixtron)ArgumentInstruction(1)).index, index) >= 2) && !EstSyncro()))
						{
							// The "Routine de bataille" flag is set for as long as
							// RoutineDeBataille runs. If the routine leaves "fin de la séquence de
							// combat" set, that flag is consumed and the order is kept.
							concept["Routine de bataille"] = true;
							yield return StartCoroutine(RoutineDeBataille());
							concept.Remove("Routine de bataille");
							if (Vrai(concept["fin de la séquence de combat"]))
							{
								concept.Remove("fin de la séquence de combat");
								finCombat = true;
							}
						}
						// Otherwise the queue is cleared, unless the current order is still
						// Attaquer with truthy arguments 1 and 2.
						if (!finCombat && !(instruction == "Attaquer" && LongueurInstruction() >= 2 && Vrai(ArgumentInstruction(1)) && Vrai(ArgumentInstruction(2))))
							ClearInstructions();
					}
					else if (ordre == "Viser" || ordre == "Tirer")
					{
						// Viser aims and, if the next order is Tirer and aiming finished, falls
						// into the shooting code in the same pass.
						bool tirer = ordre == "Tirer";
						if (!tirer)
						{
							// Si l'instruction n'a pas d'argument, ou en as un nul, on oublie la cible
							contexte.cible = null;
							// Argument 1 may be null, a Brixtron or an int cell. Any other type
							// leaves point as it was from an earlier order.
							if (ArgumentInstruction(1) == null)
								contexte.cible = null;
							else if (ArgumentInstruction(1).GetType() == typeof(Brixtron))
								contexte.cible = (Brixtron)ArgumentInstruction(1);
							else if (ArgumentInstruction(1).GetType() == typeof(int))
								point = Voxel.GetVecteur((int)ArgumentInstruction(1));
							if (contexte.cible != null)
								point = contexte.cible.transform.position;
							// Si l'ennemi est a portee de fleche
							if (Calcule.GetSqrDistance(index, Voxel.GetScalaire(point)) < 6400)
							{
								// The arrow range is a squared distance below 6400, so 80 cells.
								brixtron.animation.CrossFade("aim");
								son.Generique("Bricktron_Pull_Bow");
								// "En train de viser" holds the time at which aiming is complete,
								// one second from now. The loop ends either when that flag is
								// removed, in which case the unit lowers into the shield pose, or
								// when the unit faces the point after that time with Viser still
								// current, in which case "Pres a tirer" is set.
								concept["En train de viser"] = Time.time + 1;
								concept.Remove("Pres a tirer");
								while (true)
								{
									if (!concept.Contains("En train de viser"))
									{
										brixtron.animation.CrossFade("shield");
										yield return new WaitForSeconds(1);
										break;
									}
									if (Rotation2(point) && (float)concept["En train de viser"] < Time.time && instruction == "Viser")
									{
										concept.Add("Pres a tirer", true);
										break;
									}
									yield return new WaitForFixedUpdate();
									if (contexte.cible != null)
										point = contexte.cible.transform.position;
									// Once the aim time has passed, the bow's first child, the
									// arrow, is shown.
									if (concept.Contains("En train de viser") && (float)concept["En train de viser"] < Time.time)
										arc.transform.GetChild(0).renderer.enabled = true;
								}
							}
							// After Viser is removed, the aim flags are dropped if Tirer does not
							// follow. If Tirer follows without readiness, Tirer is removed too.
							// Otherwise the shot proceeds.
							Oublie("Viser");
							yield return StartCoroutine(NetworkYield());
							if (instruction != "Tirer")
							{
								concept.Remove("En train de viser");
								concept.Remove("Pres a tirer");
							}
							else if (!concept.Contains("En train de viser") || !concept.Contains("Pres a tirer"))
							{
								if (instruction == "Tirer")
									Oublie("Tirer");
							}
							else
							{
								concept.Remove("En train de viser");
								tirer = true;
							}
						}
						if (tirer)
						{
							bool interrompu = false;
							// A shot with no target or without "Pres a tirer" only idles and hides
							// the arrow.
							if (ArgumentInstruction(1) == null || !concept.Contains("Pres a tirer"))
							{
								Idle();
								arc.transform.GetChild(0).renderer.enabled = false;
							}
							else
							{
								// Here a target that is not a unit is cast to Vector3, not read as
								// a cell.
								contexte.cible = null;
								if (ArgumentInstruction(1).GetType() == typeof(Brixtron))
								{
									contexte.cible = (Brixtron)ArgumentInstruction(1);
									point = contexte.cible.transform.position;
								}
								else
									point = (Vector3)ArgumentInstruction(1);
								if (Calcule.GetSqrDistance(index, Voxel.GetScalaire(point)) < 6400)
								{
									// Argument 2, if present, is the launch angle; otherwise 0.001
									// is used.
									float angle = LongueurInstruction() >= 3 ? System.Convert.ToSingle(ArgumentInstruction(2)) : 0.001f;
									PreFleche fleche = null;
									contexte.touche = false;
									if (contexte.cible != null)
									{
										fleche = new PreFleche(arc.transform.GetChild(0).gameObject, contexte.cible.gameObject, angle);
										// For a unit target, contexte.touche is reset to false,
										// handed to VerificationFleche, and read after the 0.33 s
										// wait. If it is still false, the queue is cleared and
										// readiness is kept.
										fleche.onCheck = new VerificationFleche(contexte).Invoke;
									}
									else
										fleche = new PreFleche(arc.transform.GetChild(0).gameObject, point, angle);
									Projectile.flechesEnAttente.Add(fleche);
									yield return new WaitForSeconds(0.33f);
									if (!contexte.touche && contexte.cible != null)
									{
										ClearInstructions();
										interrompu = true;
									}
									else if (concept.Contains("Pres a tirer"))
									{
										arc.transform.GetChild(0).renderer.enabled = false;
										brixtron.animation.CrossFade("shoot");
										son.Generique("Bricktron_Shoot_Arrow");
										yield return new WaitForSeconds(0.7f);
										// A Tirer order with a third element adds a random wait of
										// 0.5 to 1.5 s after the shot.
										if (instruction == "Tirer" && LongueurInstruction() >= 3)
											yield return new WaitForSeconds(UnityEngine.Random.value * 1 + 0.5f);
									}
									else
									{
										// If readiness was lost during the wait, the pending
										// arrow's source is cleared and the unit lowers into the
										// shield pose.
										fleche.source = null;
										brixtron.animation.CrossFade("shield");
										yield return new WaitForSeconds(1);
									}
								}
							}
							// After a completed or cancelled shot, readiness is dropped and the
							// queue cleared.
							if (!interrompu)
							{
								concept.Remove("Pres a tirer");
								ClearInstructions();
							}
						}
					}
					else if (ordre == "Arracher roche" || ordre == "Viser roche" || ordre == "Tirer roche")
					{
						// etape chains the three rock stages in one pass: each stage runs the next
						// only if the queue's new head has that stage's name.
						string etape = ordre;
						if (etape == "Arracher roche")
						{
							brixtron.animation.CrossFade("arrache");
							// delai is 0.85 s ahead: the particles fire 0.45 s in, and the rock is
							// taken at the end.
							delai = Time.time + 0.85f;
							while (delai > Time.time + 0.4f)
								yield return new WaitForFixedUpdate();
							Particules.Emettre("PeteBlocRoche", socket[2].transform.position + socket[2].transform.TransformDirection(new Vector3(-0.4f, 0, 0)), Quaternion.identity, 3);
							while (delai > Time.time)
								yield return new WaitForFixedUpdate();
							// The torn cell is the rounded point 0.4 units to the side of socket
							// 2. If that cell is not checked terrain, the cell below is tried, and
							// if that also fails, the stage is dropped.
							contexte.valeur = Voxel.GetScalaire(Calcule.RoundVecteur(socket[2].transform.position + socket[2].transform.TransformDirection(new Vector3(-0.4f, 0, 0))));
							if (!Architecte.GetVoxel(contexte.valeur).check || !Architecte.GetVoxel(contexte.valeur).GetTerrain())
								contexte.valeur = contexte.valeur - Voxel.up;
							if (!Architecte.GetVoxel(contexte.valeur).check || !Architecte.GetVoxel(contexte.valeur).GetTerrain())
							{
								Oublie("Arracher roche");
								etape = null;
							}
							else
							{
								// RelaisArrachage receives contexte, whose valeur now holds the
								// torn cell, before the block is removed and a new rock is
								// attached to socket 2 at a fixed offset.
								Neo.Relais(new RelaisArrachage(contexte).Invoke, 0);
								Architecte.DeBloc(Voxel.GetVecteur(contexte.valeur), false);
								roche = Roche.Nouvelle(0, 0);
								roche.enabled = false;
								roche.transform.parent = socket[2].transform;
								roche.transform.localPosition = new Vector3(-0.145f, 0.137f, -0.263f);
								while (delai > Time.time)
									yield return new WaitForFixedUpdate();
								Oublie("Arracher roche");
								etape = instructions.length != 0 && object.Equals(ArgumentInstruction(0), "Viser roche") ? "Viser roche" : null;
							}
						}
						if (etape == "Viser roche")
						{
							roche = null;
							// The held rock is taken from socket 2's first child; without one, the
							// turn is skipped.
							if (socket[2].transform.childCount != 0)
								roche = (Roche)socket[2].transform.GetChild(0).GetComponent(typeof(Roche));
							if (roche != null)
							{
								contexte.cible = null;
								if (ArgumentInstruction(1) == null)
									contexte.cible = null;
								else if (ArgumentInstruction(1).GetType() == typeof(Brixtron))
									contexte.cible = (Brixtron)ArgumentInstruction(1);
								else if (ArgumentInstruction(1).GetType() == typeof(int))
									point = Voxel.GetVecteur((int)ArgumentInstruction(1));
								if (contexte.cible != null)
									point = contexte.cible.transform.position;
								// The unit turns until Rotation2 reports it faces the point, which
								// keeps following a unit target.
								while (!Rotation2(point))
								{
									yield return new WaitForFixedUpdate();
									if (contexte.cible != null)
										point = contexte.cible.transform.position;
								}
							}
							Oublie("Viser roche");
							etape = instructions.length != 0 && object.Equals(ArgumentInstruction(0), "Tirer roche") ? "Tirer roche" : null;
						}
						if (etape == "Tirer roche")
						{
							roche = null;
							if (socket[2].transform.childCount != 0)
								roche = (Roche)socket[2].transform.GetChild(0).GetComponent(typeof(Roche));
							// ArgumentInstruction(1) is read with GetType, so the order must carry
							// a non-null argument 1.
							bool cibleValide = false;
							// Tirer roche needs a unit, a non-zero cell or a non-zero vector.
							if (ArgumentInstruction(1) is Brixtron)
								cibleValide = true;
							else if (ArgumentInstruction(1).GetType() == typeof(int) && !object.Equals(ArgumentInstruction(1), 0))
								cibleValide = true;
							else if (ArgumentInstruction(1).GetType() == typeof(Vector3) && !object.Equals(ArgumentInstruction(1), Vector3.zero))
								cibleValide = true;
							if (cibleValide && roche != null)
							{
								contexte.cible = null;
								if (ArgumentInstruction(1).GetType() == typeof(Brixtron))
								{
									contexte.cible = (Brixtron)ArgumentInstruction(1);
									point = contexte.cible.transform.position;
								}
								else if (ArgumentInstruction(1) is int)
									point = Voxel.GetVecteur((int)ArgumentInstruction(1));
								else
									point = (Vector3)ArgumentInstruction(1);
								// Rock range: a squared distance below 10000, so 100 cells.
								if (Calcule.GetSqrDistance(index, Voxel.GetScalaire(point)) < 10000)
								{
									brixtron.animation.CrossFade("garroche");
									delai = Time.time + 0.65f;
									while (delai > Time.time)
									{
										if (contexte.cible != null)
											point = contexte.cible.transform.position;
										Rotation2(point);
										yield return new WaitForFixedUpdate();
									}
									// 0.3926991 rad is 22.5 degrees, a fixed launch angle.
									float angleLancer = 0.3926991f;
									// The throw starts at the hand offset of socket 2 when the
									// animation plays and the mesh is visible, otherwise 4 units
									// above the unit.
									Vector3 depart = brixtron.animation.isPlaying && transform.Find("Bricktron/Biftron_MESH_Skin").renderer.isVisible
										? socket[2].transform.TransformPoint(-0.545f, 0.137f, -0.263f)
										: transform.position + new Vector3(0, 4, 0);
									Vector3 ecart = point - depart;
									// Horizontal distance and height go to CalculerForce
									// separately; for a gap of (3, -1, 4), that is 5 and -1.
									var force = Projectile.CalculerForce(angleLancer, Mathf.Sqrt(ecart.x * ecart.x + ecart.z * ecart.z), ecart.y);
									Vector3 direction = transform.forward;
									var trajectoire = Projectile.CalculerArc(direction, force, angleLancer);
									roche.transform.position = depart;
									Projectile.Lancer(roche.gameObject, trajectoire);
									Neo.PrendCetteMerde(roche.gameObject);
								}
							}
							else if (roche != null)
							{
								// With a rock in hand but no valid target, the rock is detached
								// and given a Rigidbody so it falls.
								roche.transform.parent = null;
								if (roche.GetComponent(typeof(Rigidbody)) == null)
									roche.gameObject.AddComponent(typeof(Rigidbody));
							}
							Oublie("Tirer roche");
						}
					}
					else if (ordre == "Poursuivre")
					{
						// Poursuivre drops the queue on a null target, then waits for as long as a
						// move is in progress.
						if (ArgumentInstruction(1) == null)
							ClearInstructions();
						while (concept.ContainsKey("En train de gerer un deplacement"))
							yield return StartCoroutine(NetworkYield());
					}
					else if (ordre == "Fuire")
					{
						// Fuire is cleared when the threat is null or more than 20 away. If the
						// unit has not yet reached the threat's cell by JeMeRendTu and is more
						// than 1.5 from it, it waits 0.5 s and tries again next pass.
						if (ArgumentInstruction(1) == null || !(Calcule.GetDistance(((Brixtron)ArgumentInstruction(1)).index, index) <= 20))
						{
							ClearInstructions();
						}
						else if (!JeMeRendTu(((Brixtron)ArgumentInstruction(1)).index) && !(Calcule.GetDistance(((Brixtron)ArgumentInstruction(1)).index, index) <= 1.5f))
						{
							yield return new WaitForSeconds(0.5f);
						}
						else
						{
							// Argument 2 is set to true in the queued array. While fleeing, the
							// queue is cleared once the threat is beyond 20, and any load is
							// dropped.
							ChangerArgumentInstruction(2, true);
							yield return StartCoroutine(NetworkYield());
							while (concept.ContainsKey("En train de gerer un deplacement"))
							{
								if (instruction == "Fuire")
								{
									if (!(Calcule.GetDistance(((Brixtron)ArgumentInstruction(1)).index, index) <= 20))
										ClearInstructions();
									if (chargement != 0)
										Deposer();
								}
								yield return StartCoroutine(NetworkYield());
							}
						}
					}
					else if (ordre == "Errer")
					{
						while (concept.ContainsKey("En train de gerer un deplacement"))
						{
							if (instructions.length == 0 || !object.Equals(ArgumentInstruction(0), "Errer"))
								break;
							// Errer ends by clearing the queue once the unit is within 10 of the
							// cell in argument 1.
							if (!(Calcule.GetDistance(index, (int)ArgumentInstruction(1)) >= 10))
								ClearInstructions();
							yield return StartCoroutine(NetworkYield());
						}
					}
					else if (ordre == "Evaluer")
					{
						EnemyStrategy strategie = (EnemyStrategy)Neo.strategies[typeof(EnemyStrategy)];
						contexte.valeur = 0;
						// Yielding 0.01 s every tenth iteration spreads the evaluation over
						// frames. The loop stops when Verifier fails, the order changes, or, on
						// the owning side, Evaluer returns false.
						while (instruction == "Evaluer" && strategie.Verifier((int)ArgumentInstruction(1)))
						{
							contexte.valeur = contexte.valeur + 1;
							if (contexte.valeur % 10 == 0)
								yield return new WaitForSeconds(0.01f);
							if (isMine() && instructions.length != 0 && object.Equals(ArgumentInstruction(0), "Evaluer") && !strategie.Evaluer((int)ArgumentInstruction(1), this))
								break;
							observateur.Log("action", "nb de loop Evaluer", contexte.valeur);
						}
						ClearInstructions();
					}
					else if (ordre == "Defoncer")
					{
						EnemyStrategy strategie = (EnemyStrategy)Neo.strategies[typeof(EnemyStrategy)];
						Debug.Log(titNom + " arrive a l'endroit ou il doit Defoncer");
						// Argument 1 is the cell to reach and argument 2 the cell to evaluate.
						// Evaluation starts only once the unit has reached argument 1 and that
						// cell holds no obstacle.
						if (JeMeRendTu((int)ArgumentInstruction(1)) && strategie.Verifier((int)ArgumentInstruction(2)) && !Vrai(Architecte.GetVoxel((int)ArgumentInstruction(1)).obstacle))
						{
							Debug.Log(titNom + " peut identifier des cases.");
							contexte.valeur = 0;
							while (isMine() && instruction == "Defoncer" && strategie.Verifier((int)ArgumentInstruction(2)) && strategie.Evaluer((int)ArgumentInstruction(2), this))
							{
								contexte.valeur = contexte.valeur + 1;
								if (contexte.valeur % 10 == 0)
									yield return new WaitForSeconds(0.1f);
								observateur.Log("action", "dernier loop Defoncer", Mathf.FloorToInt(Time.time));
							}
							ClearInstructions();
						}
						else
						{
							voxelChoisi = 0;
							// When the target cell is higher than the unit, neighbours one level
							// up are examined.
							decalage = Voxel.GetY((int)ArgumentInstruction(1)) <= Voxel.GetY(index) ? 0 : Voxel.up;
							contexte.valeur = 1;
							// Face indexes 1 to 4 are examined around the unit.
							while (contexte.valeur < 5)
							{
								voisin = Architecte.GetVoxel(index + Calcule.FaceIndexToScalaire(contexte.valeur) + decalage);
								// A breakable neighbour is kept if it is the first one found or
								// closer to argument 1 than the current choice; a neighbour where
								// CibleValide is true is taken regardless of distance.
								if (VoxelABriser(voisin) && (voxelChoisi == 0 || Calcule.IsPlusProche((int)ArgumentInstruction(1), voisin.index, voxelChoisi)) || CibleValide(voisin))
									voxelChoisi = voisin.index;
								contexte.valeur = contexte.valeur + 1;
							}
							if (voxelChoisi != 0 && CheckPortee(voxelChoisi, index))
							{
								// A breakable cell directly above the choice is preferred.
								if (VoxelABriser(voxelChoisi + Voxel.up))
									voxelChoisi += Voxel.up;
								// A valid unit target leads to an Attaquer order against the unit
								// on that cell; otherwise the cell is queued as a Briser with the
								// same cell in arguments 1 and 2.
								if (CibleValide(voxelChoisi))
									SetInstruction(new UnityScript.Lang.Array("Attaquer", Architecte.GetVoxel(voxelChoisi).brixtron, false));
								else
									SetInstruction(new UnityScript.Lang.Array("Briser", voxelChoisi, voxelChoisi));
							}
							else
							{
								Debug.Log(titNom + " n'a pas trouve de voxel a briser");
								// On va rechercher des cases a briser
								navigateur.Option(new Boo.Lang.Hash
								{
									{ "OptionAcces", TouchOption.DESSUS },
									{ "OptionBlocage", 1 },
									{ "OptionChoix", TouchOption.TROUVER_MUR }
								});
								// The navigator searches for a wall within 3 of argument 1, and
								// the loop waits until feuVert is set.
								navigateur.Evaluer((int)ArgumentInstruction(1), 3);
								while (!navigateur.feuVert)
									yield return new WaitForSeconds(0);
								if (navigateur.Check() == 0)
								{
									// Si aucune case interessante autour, abandon
									Debug.Log(titNom + " n'a pas plus trouve de voxels interassant autours");
									ClearInstructions();
								}
								else if (!Vrai(navigateur.evaluateur.choix))
								{
									ClearInstructions();
								}
								else
								{
									if (decalage == Voxel.up)
									{
										// Si le voxel est en dessous, on regarde celui en dessus d'abord
										voisin = Architecte.GetVoxel(navigateur.evaluateur.choix + decalage);
										if (VoxelABriser(voisin))
											contexte.valeur = voisin.index;
										else
											contexte.valeur = navigateur.evaluateur.choix;
									}
									else
										contexte.valeur = navigateur.evaluateur.choix;
									// The queue is rebuilt as a move to the evaluator's cell, then
									// either an attack on a unit at the choice that is not Mechant
									// or a fresh Defoncer aimed at the chosen cell.
									ClearInstructions();
									instructions.Push(new UnityScript.Lang.Array("Deplacement", navigateur.evaluateur.index, true, 1));
									if (Vrai(Architecte.GetVoxel(navigateur.evaluateur.choix).brixtron) && !Architecte.GetVoxel(navigateur.evaluateur.choix).brixtron.Mechant())
										instructions.Push(new UnityScript.Lang.Array("Attaquer", Architecte.GetVoxel(navigateur.evaluateur.choix).brixtron, false));
									else
										instructions.Push(new UnityScript.Lang.Array("Defoncer", contexte.valeur, navigateur.evaluateur.choix, "de l'instruction"));
									yield return StartCoroutine(NetworkYield());
								}
							}
						}
					}
					else if (ordre == "Armer")
					{
						if (isMine())
						{
							catapulte = (Catapulte)ArgumentInstruction(1);
							contexte.valeur = catapulte.index;
							// Armer needs the owning side, a catapult less than 4 XZ cells away,
							// and PeutArmer.
							if (Voxel.GetDistXZ(contexte.valeur, index) < 4 && catapulte.PeutArmer())
							{
								logger.Info("Ordre d'armer une catapulte");
								// Only a bag holding blocs or an exception item supplies the
								// projectile; the bag is emptied even when it holds neither.
								if ((sac.contenu & (Contenant.blocs | Contenant.exception)) != 0)
								{
									logger.Info(Voxel.GetVecteur(contexte.valeur) + " " + Voxel.GetVecteur(index));
									while (object.Equals(ArgumentInstruction(0), "Armer") && !Rotation(contexte.valeur))
										yield return new WaitForSeconds(0);
									object projectile = sac[sac.contenu];
									logger.Info(projectile + " " + projectile.GetType());
									((Component)projectile).transform.parent = Architecte.neo.transform;
									catapulte.Armer(((Component)projectile).gameObject);
									if (Neo.modeMP)
									{
										catapulte.spawn.owner.EquipEntity(catapulte.spawn.viewID, 1, sac.contenu, ((ObjetDynamique)projectile).spawn.viewID);
										spawn.owner.UnequipEntity(spawn.viewID, sac.contenu, 1);
									}
								}
								chargement = 0;
								sac.Vider();
								SetMeshChargement(chargement);
							}
						}
						Oublie("Armer");
					}
					else if (ordre == "Desarmer")
					{
						if (isMine())
						{
							catapulte = (Catapulte)ArgumentInstruction(1);
							contexte.valeur = catapulte.index;
							if (Voxel.GetDistXZ(contexte.valeur, index) < 4 && catapulte.PeutDesarmer())
							{
								logger.Info("Ordre de désarmer une catapulte");
								if (catapulte.boulet != null && catapulte.boulet.GetComponent(typeof(Ressource)) != null)
								{
									logger.Info(Voxel.GetVecteur(contexte.valeur) + " " + Voxel.GetVecteur(index));
									while (object.Equals(ArgumentInstruction(0), "Desarmer") && !Rotation(contexte.valeur))
										yield return new WaitForSeconds(0);
									// The catapult's Ressource goes into the bag's exception slot,
									// held in socket 5 and rotated -90 degrees about x, and the
									// catapult is then armed with null.
									sac.accepte = Contenant.exception;
									sac[sac.accepte] = (Ressource)catapulte.boulet.GetComponent(typeof(Ressource));
									Component munition = (Component)sac[sac.accepte];
									munition.transform.parent = socket[5].transform;
									munition.transform.localPosition = Vector3.zero;
									munition.transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);
									sac.contenu = sac.accepte;
									chargement = 0;
									SetMeshChargement(chargement);
									sac.accepte = 0;
									catapulte.Armer(null);
								}
							}
						}
						Oublie("Desarmer");
					}
					else if (ordre == "Piloter")
					{
						catapulte = (Catapulte)ArgumentInstruction(1);
						// The owning side must stand on the pilot cell; remote copies accept the
						// order wherever they are.
						if (index == catapulte.GetPositionPilotage() || !isMine())
						{
							logger.Info("Ordre de Piloter une catapulte");
							catapulte.Piloter(gameObject);
							catapulte.groupe.Ajout(this);
						}
						instructions.RemoveAt(0);
					}
					else if (ordre == "Teleport")
					{
						// Teleport changes index directly, with no movement.
						index = (int)ArgumentInstruction(1);
						instructions.RemoveAt(0);
					}
					else if (ordre == "PhaseOut")
					{
						// With phaseOut set, later passes that find the unit not Actif take the
						// phase-out branch.
						phaseOut = true;
						Composant<Phaseur>(ArgumentInstruction(1)).PhaseOut(this);
						ClearInstructions();
					}
					else if (ordre == "PhaseIn")
					{
						phaseOut = false;
						// Argument 2 is the cell the unit reappears on.
						index = (int)ArgumentInstruction(2);
						Composant<Phaseur>(ArgumentInstruction(1)).PhaseIn(this);
						ClearInstructions();
					}
					else
					{
						// An unknown order, including a non-string head, is logged and removed so
						// it cannot block the queue.
						Debug.Log("Wtf " + instructions[0] + " : " + ArgumentInstruction(0) + " " + Time.time);
						instructions.RemoveAt(0);
					}

					// Set after any order branch, whether or not the order succeeded.
					concept["derniere action"] = Time.time;
				}
				// Every active pass ends in Idle unless a rock reference is still held.
				if (roche == null)
					Idle();
			}
			else if (chuteLibre && !phaseOut)
			{
				// Cas ou le Brixtron culbute
				observateur.Log("action", "etat", "chute libre");
				// Free fall gives the root a rigidbody if it has none, and a unit that falls below
				// y = -1000 is removed from the lists and destroyed.
				if (rigidRoot.rigidbody == null)
					Physicalise(true);
				if (!(transform.position.y >= -1000))
				{
					EnleverDansListe(this);
					Architecte.RemoveComponent(gameObject);
				}
				brixtron.animation.CrossFade("freefall");
				// Ground contact means a non-zero voxel at the rounded position or the cell below
				// it. A 2 s timeout starts at the first contact and resets whenever contact is
				// lost.
				if (Architecte.GetVoxelInfo(Voxel.GetScalaire(Calcule.RoundVecteur(brixtron.transform.position))) != 0 || Architecte.GetVoxelInfo(Voxel.GetScalaire(Calcule.RoundVecteur(brixtron.transform.position)) - Voxel.up) != 0)
				{
					if (chuteDelais == 0)
						chuteDelais = Time.time + 2;
					// The unit recovers when the timeout has passed or the body has nearly
					// stopped, with a speed of at most 0.01 and an angular speed of at most 1.
					if (chuteDelais != 0 && chuteDelais < Time.time || !(rigidRoot.rigidbody.velocity.magnitude > 0.01f) && !(rigidRoot.rigidbody.angularVelocity.magnitude > 1))
					{
						brixtron.animation.Stop();
						if (rigidRoot.rigidbody != null)
							Physicalise(false);
						brixtron.transform.parent.rotation = Quaternion.identity;
						brixtron.animation.Play("idle");
						// index is recomputed from the rounded position of the parent.
						index = Voxel.GetScalaire(Calcule.RoundVecteur(brixtron.transform.parent.position));
						chuteLibre = false;
					}
				}
				else
					chuteDelais = 0;
			}
			else if (phaseOut)
			{
				observateur.Log("action", "etat", "phase out");
				// A phased-out unit holds no reserved cells and no index, and is deselected when
				// CheckSelection is true.
				casesReservees = new int[0];
				index = 0;
				if (CheckSelection())
					selection = 0;
			}
		}
	}

	/// <summary>
	/// Reads element rang of the queue's head: 0 is the order name and 1 and up are its arguments.
	/// Callers must make sure the queue is not empty.
	/// </summary>
	private object ArgumentInstruction(int rang)
	{
		return ((UnityScript.Lang.Array)instructions[0])[rang];
	}

	/// <summary>
	/// Writes into the queued array itself, so the change lasts for later passes, as in the
	/// Patrouille countdown.
	/// </summary>
	private void ChangerArgumentInstruction(int rang, object valeur)
	{
		((UnityScript.Lang.Array)instructions[0])[rang] = valeur;
	}

	/// <summary>
	/// Counts the head's elements, including the order name, so an order with one argument has
	/// length 2.
	/// </summary>
	private int LongueurInstruction()
	{
		return ((UnityScript.Lang.Array)instructions[0]).length;
	}

	/// <summary>
	/// Accepts either a GameObject or a Component and returns its component of type T, or null. Any
	/// other non-null type fails the Component cast.
	/// </summary>
	private static T Composant<T>(object source) where T : class
	{
		GameObject objet = source as GameObject;
		if (objet != null)
			return objet.GetComponent(typeof(T)) as T;
		return ((Component)source).GetComponent(typeof(T)) as T;
	}

	/// <summary>
	/// Truthiness for untyped queue values: Unity objects use Unity's bool conversion, so destroyed
	/// objects count as false; bools are returned as they are; 0 and 0f are false; any other
	/// non-null value is true.
	/// </summary>
	private static bool Vrai(object valeur)
	{
		if (valeur is UnityEngine.Object)
			return (UnityEngine.Object)valeur;
		if (valeur is bool)
			return (bool)valeur;
		if (valeur is int)
			return (int)valeur != 0;
		if (valeur is float)
			return (float)valeur != 0;
		return valeur != null;
	}
}
