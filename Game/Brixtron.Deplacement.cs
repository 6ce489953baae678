/*
 * Runs an endless coroutine that drives a Brixtron's movement from the head of its instruction
 * queue. Each element of `instructions` is a list whose element 0 names the action ("Deplacement",
 * "Poursuivre", "Errer" or "Fuire"), with the target and state flags in later elements. Each pass
 * may ask `navigateur` for a new path (setting options, calling Evaluer, then polling `feuVert`
 * frame by frame) before advancing one step. A step is a walk, jump or climb chosen from the path
 * node's permission. Blocking doors and obstacles are broken or entered, or the queue is cleared.
 * The "En train de gerer un deplacement" concept key is present while a pass is being handled.
 */
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Brixtron : MonoBehaviour, SelectionnableRecursivement, AvecContenant, AvecGroupe, AvecReseau, Instantiable<Brixtron>
{
	public IEnumerator GestionDuDeplacement()
	{
		// Set by the callback given to navigateur.Pop; it is captured, so the callback can change
		// it after this method has moved on.
		bool case1Passe = false;
		while (true)
		{
			observateur.Log("deplacement", "dernier loop", Mathf.FloorToInt(Time.time));
			observateur.Log("deplacement", "position", Voxel.GetVecteur(index));
			// Destination and mode are logged only for a "Deplacement" head, whose element 1 is
			// read as a cell index.
			if (instructions.length != 0 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Deplacement"))
			{
				observateur.Log("deplacement", "destination", Voxel.GetVecteur(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }))));
				observateur.Log("deplacement", "mode", RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }));
			}
			concept["En train de gerer un deplacement"] = true;
			bool substitutionChemin = false;
			bool encoreFaire = false;
			// Remembered so the end of the pass can tell whether the unit moved at all and needs
			// Idle().
			int caseInitiale = index;
			ObjetDynamique obstacle = null;
			bool avancer = false;
			// substitutionChemin records that this pass handled one of the four movement modes;
			// the end-of-pass idle and speech-bubble reset run only then.
			if (instructions.length != 0 && (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Deplacement") || RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Poursuivre") || RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Errer") || RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Fuire")))
			{
				substitutionChemin = true;
				if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Deplacement"))
				{
					bool evaluerChemin = true;
					// The move is over when the unit is on the target cell, or element 2 is true
					// and no path is left. It also ends when the next instruction can start:
					// "Prendre" with no valid container target, "Ajouter" at the target, "Deposer"
					// placeable from here, or "Couper" within XZ distance 3. For example, "Couper"
					// at distance 2 ends the move.
					if (RuntimeServices.EqualityOperator(index, RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }))
						|| (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, }), true) && navigateur.Check() == 0)
						|| (instructions.length > 1 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Prendre") && (RuntimeServices.EqualityOperator(index, RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, })) || RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{2, }), null) || (!RuntimeServices.ToBool(Contenant.valides[RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{2, }).GetType()]) && !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{2, }).GetType(), typeof (BlocLibre)))))
						|| (instructions.length > 1 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Ajouter") && RuntimeServices.EqualityOperator(index, RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, })))
						|| (instructions.length > 1 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Deposer") && RuntimeServices.ToBool(UnityRuntimeServices.Invoke(typeof (Voxel), "Placable", new object[]{index, RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{1, })}, typeof (MonoBehaviour))))
						|| (instructions.length > 1 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Couper") && Voxel.GetDistXZ(index, RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }))) < 3))
					{
						// Reaching the target cell with a pick-up or add queued only drops this
						// head, so the next instruction runs on the next pass.
						if (RuntimeServices.EqualityOperator(index, RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, })) && instructions.length > 1 && (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Prendre") || RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Ajouter")))
						{
							RemoveInstructions(0);
							evaluerChemin = false;
						}
						else if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, }), true) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", UnityRuntimeServices.GetProperty(instructions[0], "length"), 4)) && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{3, }), 0) && concept.ContainsKey("chemin approximatif") && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.InvokeBinaryOperator("op_Subtraction", concept["chemin approximatif"], Time.time), 0)))
						{
							// The stored "chemin approximatif" time has passed (stored minus now
							// is below zero) while element 3 is 0. Element 2 is cleared so the
							// next pass plans again, and the key is removed so this fires once.
							RuntimeServices.SetSlice(instructions[0], string.Empty, new object[]{2, false});
							concept.Remove("chemin approximatif");
							evaluerChemin = false;
						}
						else if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, }), true) && navigateur.Check() == 0 && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", UnityRuntimeServices.GetProperty(instructions[0], "length"), 4)) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{3, }), 2)))
						{
							// evaluerChemin stays true here, so with element 2 now false the path
							// is recomputed below in this same pass.
							RuntimeServices.SetSlice(instructions[0], string.Empty, new object[]{2, false});
						}
						else
						{
							// Any other finishing case logs the target, element 3, the last path
							// cell and the navigator state, then drops the head.
							Log(Voxel.GetVecteur(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }))) + ", " + (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(instructions[0], "length"), 3)) ? RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{3, }) : "null"));
							Log("laisse faire " + Voxel.GetVecteur(navigateur.Check()));
							Log(TestAction() + " " + (navigateur.timer2 - Time.time) + " " + navigateur.chemin.Count);
							RemoveInstructions(0);
							evaluerChemin = false;
						}
					}
					if (evaluerChemin)
					{
						// A live plan (element 2 not false) that still has cells left is simply
						// followed; otherwise a new plan is requested.
						if (!RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, }), false) && navigateur.Check() != 0)
						{
							avancer = true;
						}
						else
						{
							bool destinationValide;
							if (instructions.length > 1 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Poser"))
							{
								// With a "Poser" queued, the path aims at any cell where the held
								// item can be placed, using the cells of the item in the next
								// instruction.
								navigateur.Option(new Hash()
								{
									{"OptionAcces", TouchOption.PLACABLE}, 
									{"OptionBlocage", 1}, 
								});
								UnityRuntimeServices.Invoke(navigateur, "Evaluer", new object[]{UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{1, }), "cases"), 2}, typeof (MonoBehaviour));
								// Evaluation finishes asynchronously; this polls once per frame
								// until the navigator raises feuVert.
								while (!navigateur.feuVert)
								{
									yield return new WaitForSeconds(0f);
								}
								// The queue may have changed during the wait, so the result is
								// applied only if a "Deplacement" is still at the head.
								destinationValide = instructions.length != 0 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Deplacement");
								if (destinationValide)
								{
									// Element 2 becomes true when the navigator's retour is
									// nonzero and false when it is 0.
									RuntimeServices.SetSlice(instructions[0], string.Empty, new object[]{2, (navigateur.retour == 0 ? 0 : 1) != 0, });
									logger.Info("Cherche un bloc ?");
								}
							}
							else if (instructions.length > 1 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{0, }), "Evaluer") && RuntimeServices.ToBool(RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{1, })))
							{
								// Same as the "Poser" case, but for an "Evaluer" target with
								// inexact choice allowed, so a nearby cell can be accepted.
								navigateur.Option(new Hash()
								{
									{"OptionAcces", TouchOption.PLACABLE}, 
									{"OptionBlocage", 1}, 
									{"OptionChoix", TouchOption.INEXACTE}, 
								});
								UnityRuntimeServices.Invoke(navigateur, "Evaluer", new object[]{RuntimeServices.GetSlice(instructions[1], string.Empty, new object[]{1, }), 2}, typeof (MonoBehaviour));
								while (!navigateur.feuVert)
								{
									yield return new WaitForSeconds(0f);
								}
								destinationValide = instructions.length != 0 && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Deplacement");
								if (destinationValide)
								{
									RuntimeServices.SetSlice(instructions[0], string.Empty, new object[]{2, (navigateur.retour == 0 ? 0 : 1) != 0, });
								}
							}
							else
							{
								int caseCible = RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }));
								navigateur.Option(new Hash()
								{
									{"OptionAcces", TouchOption.DESSUS}, 
									{"OptionBlocage", 1}, 
								});
								// The last argument is 3 when nothing is carried or the load has
								// the garnottes bit, and 2 for any other load.
								navigateur.Evaluer(caseCible, (chargement == 0 || (chargement & Contenant.garnottes) != 0) ? 3 : 2);
								while (!navigateur.feuVert)
								{
									yield return new WaitForSeconds(0f);
								}
								// Checked through the `instruction` member rather than the list,
								// again because the queue may have changed while waiting.
								destinationValide = instruction == "Deplacement";
								if (destinationValide)
								{
									// Marks the plan live and resets element 3 to 0, appending it
									// when the list has only three elements.
									RuntimeServices.SetSlice(instructions[0], string.Empty, new object[]{2, true});
									if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", UnityRuntimeServices.GetProperty(instructions[0], "length"), 4)))
									{
										RuntimeServices.SetSlice(instructions[0], string.Empty, new object[]{3, 0});
									}
									else
									{
										UnityRuntimeServices.Invoke(instructions[0], "Add", new object[]{0, }, typeof (MonoBehaviour));
									}
								}
							}
							if (destinationValide)
							{
								// A plan judged invalid, or one that produced no path, drops the
								// destination.
								if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, }), false) || navigateur.Check() == 0)
								{
									RemoveInstructions(0);
									logger.Info("Brixtron.GestionDuDeplacement() destination invalide");
								}
								// Short pause before the next pass.
								yield return new WaitForSeconds(0.05f);
							}
						}
					}
				}
				else if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Poursuivre"))
				{
					// Pursuit ends when the target is gone (null) or already within range.
					if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }), null) || RuntimeServices.ToBool(UnityRuntimeServices.Invoke(this, "CheckPortee", new object[]{RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, })}, typeof (MonoBehaviour))))
					{
						ClearInstructions();
					}
					else
					{
						int reference = navigateur.parcours[0];
						// In "Defendre" mode, pursuit is abandoned once the path's first cell is 8
						// or more from the stored reference. For example, a distance of 10 clears
						// the queue and 7 keeps going.
						if (navigateur.Check() != 0 && reference != 0 && mode == "Defendre" && RuntimeServices.ToBool(concept["reference"]) && !(Calcule.GetDistance(reference, RuntimeServices.UnboxInt32(concept["reference"])) < 8))
						{
							ClearInstructions();
						}
						else
						{
							int destination = GetPositionConnue((Brixtron) RuntimeServices.Coerce(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }), typeof (Brixtron)));
							// 0 from GetPositionConnue means the target's position is unknown, so
							// the pursuit is dropped after logging.
							if (destination == 0)
							{
								Debug.Log(titNom + " considere que sa cible n'est pas atteignable " + RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }) + " " + Voxel.GetVecteur(RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(Neo.strategies[typeof (EnemyStrategy)], "GetPosition", new object[]{RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, })}, typeof (MonoBehaviour)))) + " " + Time.time);
								ClearInstructions();
							}
							else
							{
								// Re-plans only when standing on the known destination or when the
								// current path is used up.
								if (index == destination || navigateur.Check() == 0)
								{
									// OptionQte is the larger of 300 and the squared distance. A
									// distance of 10 gives 100, raised to 300; a distance of 20
									// gives 400.
									navigateur.Option(new Hash()
									{
										{"OptionAcces", TouchOption.PLACABLE}, 
										{"OptionBlocage", 0}, 
										{"OptionChoix", TouchOption.INEXACTE}, 
										{"OptionQte", Mathf.Max(300, Mathf.Pow(Calcule.GetDistance(index, destination), 2))}, 
									});
									navigateur.Evaluer(destination, 3);
									while (!navigateur.feuVert)
									{
										yield return new WaitForSeconds(0f);
									}
								}
								// The queue may have changed while the path was being computed.
								if (instruction == "Poursuivre")
								{
									if (navigateur.Check() == 0)
									{
										// With no path to the target, the unit gives up and waits
										// 4 seconds before the next pass.
										ClearInstructions();
										yield return new WaitForSeconds(4f);
									}
									else
									{
										// Element 2 is overwritten with the destination and then
										// compared with element 3.
										RuntimeServices.SetSlice(instructions[0], string.Empty, new object[]{2, destination, });
										if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, }), RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{3, })) && !CheckPortee(RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, })), navigateur.GetFin()))
										{
											// When the path ends on a cell that cannot be walked,
											// the navigator is reset and pursuit stops.
											if (!Architecte.GetVoxel(navigateur.GetFin()).Marchable())
											{
												navigateur.Reinitialiser();
												ClearInstructions();
												yield return StartCoroutine(NetworkYield());
											}
											else
											{
												// The target's cell is read before SetInstruction
												// replaces the queue, which removes the Poursuivre
												// list.
												int collant = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }), "index"));
												// The pursuit becomes a plain move to the path's
												// end, with a live plan and element 3 set to 1.
												SetInstruction(new UnityScript.Lang.Array(new object[]{"Deplacement", navigateur.GetFin(), true, 1}), new string[]{"Defoncer", });
												if (Mechant())
												{
													// A hostile unit also queues breaking toward the
													// target's cell.
													AddInstruction(new UnityScript.Lang.Array(new object[]{"Defoncer", collant, collant, "du deplacement"}));
												}
												yield return StartCoroutine(NetworkYield());
											}
										}
										else
										{
											avancer = true;
										}
									}
								}
							}
						}
					}
				}
				else if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Errer"))
				{
					// A wander target is planned only when no path is left, and an inexact end
					// cell is accepted.
					if (navigateur.Check() == 0)
					{
						int cible = RuntimeServices.UnboxInt32(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }));
						navigateur.Option(new Hash()
						{
							{"OptionAcces", TouchOption.DESSUS}, 
							{"OptionBlocage", 1}, 
							{"OptionChoix", TouchOption.INEXACTE}, 
						});
						navigateur.Evaluer(cible, 3);
						while (!navigateur.feuVert)
						{
							yield return new WaitForSeconds(0f);
						}
						// If the plan ended elsewhere than the requested cell, EnemyStrategy is
						// told that cell is unknown.
						if (navigateur.evaluateur.index != cible)
						{
							UnityRuntimeServices.Invoke(Neo.strategies[typeof (EnemyStrategy)], "FlagInconnu", new object[]{cible, }, typeof (MonoBehaviour));
						}
					}
					// Wandering always advances, even when planning failed.
					avancer = true;
				}
				else if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Fuire"))
				{
					// Setting element 2 to false stops fleeing without removing the instruction.
					if (!RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{2, }), false))
					{
						if (navigateur.Check() == 0)
						{
							// Plans at most 30 cells, away from or around the threat's index,
							// using the "inverse" speed option.
							navigateur.Option(new Hash()
							{
								{"OptionAcces", TouchOption.DESSUS}, 
								{"OptionBlocage", 1}, 
								{"OptionChoix", TouchOption.INEXACTE}, 
								{"OptionQte", 30}, 
								{"OptionVitesse", "inverse"}, 
							});
							UnityRuntimeServices.Invoke(navigateur, "Evaluer", new object[]{UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{1, }), "index"), 3}, typeof (MonoBehaviour));
							while (!navigateur.feuVert)
							{
								yield return new WaitForSeconds(0f);
							}
						}
						avancer = true;
					}
				}
			}
			if (avancer)
			{
				// StartCoroutine runs Pop until its first yield, so the callback may already have
				// set the flag by the next line.
				case1Passe = false;
				StartCoroutine(navigateur.Pop(delegate
				{
					case1Passe = true;
				}));
				// When the flag is set at once, the unit idles and then waits fixed-update steps
				// until the callback sets the flag again.
				if (case1Passe)
				{
					Idle();
					case1Passe = false;
					while (!case1Passe)
					{
						yield return new WaitForFixedUpdate();
					}
				}
				else
				{
					// -1 from next clears the queue; 0 means no step is taken this pass.
					int direction = navigateur.next;
					if (direction == -1)
					{
						ClearInstructions();
					}
					else if (direction != 0)
					{
						// For a diagonal step, the second path cell is taken directly and the
						// first is skipped.
						if (CheckDiagonale(direction) != 0)
						{
							direction = navigateur.parcours[1];
							navigateur.Skip(navigateur.parcours[0]);
						}
						obstacle = null;
						if (direction == -1)
						{
							// With no usable cell after the diagonal check, the head is dropped
							// unless its element 3 is 2.
							if (instructions.length != 0 && !(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(instructions[0], "length"), 3)) && RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{3, }), 2)))
							{
								RemoveInstructions(0);
							}
						}
						else if (direction == 0)
						{
						}
						else if (!Architecte.GetVoxel(index).Marchable() || !Architecte.GetVoxel(direction).Marchable())
						{
							// Either end of the step is no longer walkable, so the current
							// instruction is abandoned.
							RemoveInstructions(0);
						}
						else
						{
							obstacle = (ObjetDynamique) RuntimeServices.Coerce(PorteOuObstacle(index, direction), typeof (ObjetDynamique));
							if (Mechant() && RuntimeServices.EqualityOperator(obstacle, null))
							{
								// The bounds let only etape 1 run, so a hostile unit also checks
								// for a door between the first two path cells.
								for (int etape = 1; etape < navigateur.parcours.Length && etape < 2; etape++)
								{
									if (navigateur.parcours[etape] != 0)
									{
										obstacle = (ObjetDynamique) RuntimeServices.Coerce(JustePorte(navigateur.parcours[etape - 1], navigateur.parcours[etape]), typeof (ObjetDynamique));
									}
									if (navigateur.parcours[etape] == 0 || obstacle != null)
									{
										break;
									}
								}
							}
							if (RuntimeServices.EqualityOperator(obstacle, null))
							{
								// The current cell's node is loaded so that PermissionVers reads
								// links from this cell.
								PathNode.Load(index);
								int permission = PathNode.PermissionVers(direction);
								// Permissions 0, 1 and AUCUNE (no link) are walked, 2 is a jump, and 3 is a jump
								// going down or a climb going up.
								if (permission == 0 || permission == 1 || permission == PathNode.AUCUNE)
								{
									// Units carrying nothing, other than the "Biftron" class, use
									// their own gait `marche`; the rest use "walk".
									if (chargement == 0 && classe != "Biftron")
									{
										yield return StartCoroutine(Deplacement(direction, marche));
									}
									else
									{
										yield return StartCoroutine(Deplacement(direction, "walk"));
									}
								}
								else if (permission == 2)
								{
									yield return StartCoroutine(Sauter(direction));
								}
								else if (permission == 3)
								{
									if (Voxel.GetY(direction) < Voxel.GetY(index))
									{
										yield return StartCoroutine(Sauter(direction));
									}
									else
									{
										yield return StartCoroutine(Grimper(direction));
									}
								}
								// A completed step skips the end-of-pass idle and frame wait,
								// because the step coroutine already yielded.
								encoreFaire = true;
							}
							else if (Mechant() && PeutBriser(obstacle))
							{
								logger.Info("obstacle et je suis un mechant " + obstacle + " " + Voxel.GetVecteur(direction) + " " + Voxel.GetVecteur(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(obstacle, "index"))) + " " + Time.time);
								// Doors are forced with "Enfoncer"; any other breakable obstacle
								// gets "Briser" on the blocked cell, which replaces the queue.
								if (obstacle.GetType() == typeof (Porte))
								{
									SetInstruction(new UnityScript.Lang.Array(new object[]{"Enfoncer", obstacle, }));
								}
								else
								{
									SetInstruction(new UnityScript.Lang.Array(new object[]{"Briser", direction, direction, }));
								}
								Idle();
								yield return StartCoroutine(NetworkYield());
							}
							else if (obstacle is Passage)
							{
								logger.Info("S'engage dans le passage " + Voxel.GetVecteur(index) + " - " + Voxel.GetVecteur(direction));
								// A Passage is entered through Possession, and the pass counts as
								// a completed move.
								yield return StartCoroutine(Possession(direction, (Passage) obstacle));
								encoreFaire = true;
							}
							else
							{
								// The blocking object is logged only for the selected unit; the
								// queue is cleared either way.
								if (Neo.GetSelected() == gameObject)
								{
									Debug.Log(titNom + " est bloque par " + obstacle + " sur " + Voxel.GetVecteur(direction) + " a " + Time.time);
								}
								ClearInstructions();
							}
						}
					}
				}
			}
			if (!encoreFaire)
			{
				if (substitutionChemin)
				{
					// Idle() is called once if the unit never left its starting cell, or if no
					// "Deplacement" remains at the head.
					if (caseInitiale == index)
					{
						Idle();
					}
					else if (instructions.length == 0 || !RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(instructions[0], string.Empty, new object[]{0, }), "Deplacement"))
					{
						Idle();
					}
					// Movement-related speech bubbles are cleared at the end of a pass that made
					// no step.
					if (philactere == "Pause" || philactere == "Deplacement")
					{
						philactere = string.Empty;
					}
				}
				concept.Remove("En train de gerer un deplacement");
				// Waiting one frame here keeps a pass that makes no step from looping again within
				// the same frame.
				yield return new WaitForSeconds(0f);
			}
			// Also runs after a completed step, so the key never stays set between passes.
			concept.Remove("En train de gerer un deplacement");
		}
	}
}
