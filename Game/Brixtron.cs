using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class Brixtron : MonoBehaviour, SelectionnableRecursivement, AvecContenant, AvecGroupe, AvecReseau, Instantiable<Brixtron> {

    public virtual IEnumerator Grimper(int destination) {
        if (destination == -1) yield break;
        // Both the current and the destination cells stay reserved for the whole move.
        casesReservees = new int[]{index,destination};
        if (Architecte.GetVoxel(destination).brixtron != this)
        {
            Idle();
            var depart = Time.time;
            // The unit idles until the destination voxel names it. It gives up after 2 seconds, or
            // when "stop deplacement" is raised, and that flag is consumed so it stops only one
            // move.
            while(Architecte.GetVoxel(destination).brixtron != this){
                yield return new WaitForSeconds(0);
                if (RuntimeServices.ToBool(concept["stop deplacement"])){
                    concept.Remove("stop deplacement");
                    yield break;
                }
                if (depart < Time.time - 2) yield break;
            }
        }
        brixtron.animation.CrossFade("climb", 0.1f);
        string clip = string.Empty;
        if (Voxel.GetX(destination) > Voxel.GetX(index)){
            clip = "climbDroite";
        }
        else if (Voxel.GetX(destination) < Voxel.GetX(index)){
            clip = "climbGauche";
        }
        else if (Voxel.GetZ(destination) > Voxel.GetZ(index)){
            clip = "climbDevant";
        }
        else if (Voxel.GetZ(destination) < Voxel.GetZ(index)){
            clip = "climbArriere";
        }
        ((Animation) GetComponent(typeof (Animation)))[clip].blendMode = AnimationBlendMode.Additive;
        ((Animation) GetComponent(typeof (Animation))).Play(clip);
        var delais = Time.time + 1.33333f;
        transition = true;
        while (delais > Time.time){
            Rotation(destination);
            ((Transform) GetComponent(typeof (Transform))).position = Voxel.GetVecteur(index) - Vector3.up / 2f;
            yield return new WaitForSeconds(0);
        }
        index = destination;
        transition = false;
        // Marks the cell as walked on once the unit has arrived.
        Architecte.GetVoxel(index).dejaMarche = 1;
    }

    public virtual IEnumerator Sauter(int destination) {
        if (destination == -1) yield break;
        casesReservees = new int[]{index,destination};
        if (Architecte.GetVoxel(destination).brixtron != this)
        {
            Idle();
            var depart = Time.time;
            while(Architecte.GetVoxel(destination).brixtron != this){
                yield return new WaitForSeconds(0);
                if (RuntimeServices.ToBool(concept["stop deplacement"])){
                    concept.Remove("stop deplacement");
                    yield break;
                }
                if (depart < Time.time - 2) yield break;
            }
        }
        brixtron.animation.Play("drop");
        string clip = string.Empty;
        if (Voxel.GetX(destination) > Voxel.GetX(index)){
            clip = "dropDroite";
        }
        else if (Voxel.GetX(destination) < Voxel.GetX(index)){
            clip = "dropGauche";
        }
        else if (Voxel.GetZ(destination) > Voxel.GetZ(index)){
            clip = "dropDevant";
        }
        else if (Voxel.GetZ(destination) < Voxel.GetZ(index)){
            clip = "dropArriere";
        }
        ((Animation) GetComponent(typeof (Animation)))[clip].blendMode = AnimationBlendMode.Additive;
        ((Animation) GetComponent(typeof (Animation))).Play(clip);
        // The drop lasts 1 second, against 1.33 seconds for a climb.
        var delais = Time.time + 1;
        transition = true;
        while (delais > Time.time){
            Rotation(destination);
            ((Transform) GetComponent(typeof (Transform))).position = Voxel.GetVecteur(index) - Vector3.up / 2f;
            yield return new WaitForSeconds(0);
        }
        index = destination;
        transition = false;
        Architecte.GetVoxel(index).dejaMarche = 1;
    }

    public virtual IEnumerator Possession(int destination, Passage obstacle) {
        if (destination == -1) yield break;
        float delais = default(float), f = default(float);
        bool toggle = default(bool);
        string clip = null;
        // A Deplacement value other than 0 or 1 skips all movement and sets index to destination
        // at once.
        switch (obstacle.Deplacement()){
            case 0 :
                brixtron.animation.CrossFade(obstacle.Anim());
                delais = Time.time + obstacle.Delais();
                transition = true;
                obstacle.Engager(this);
                casesReservees = new int[]{index,destination};
                while (delais > Time.time) {
                    Rotation(destination);
                    // f runs from 0 to 1 over the passage's delay. With Delais 2 and 0.5 seconds
                    // left, f is 0.75.
                    f = 1 - (delais - Time.time) / obstacle.Delais();
                    vecteur = Vector3.Lerp(Voxel.GetVecteur(index), Voxel.GetVecteur(destination), f);
                    @base.transform.position = vecteur;
                    SurfaceRaycast();
                    yield return new WaitForSeconds(0);
                }
                transition = false;
                break;
            case 1 :
                Echelle echelle = (Echelle) obstacle;
                // On a ladder, no cell is reserved until the release points below.
                casesReservees = new int[0];
                if (Voxel.GetY(destination) < Voxel.GetY(index)) {
                    logger.Info("Echelle qui dessent");
                    while(!Rotation(echelle.Entree + echelle.Entree - echelle.Index())) yield return new WaitForFixedUpdate();
                    transition = true;
                    clip = string.Empty;
                    if (Voxel.GetX(echelle.Sortie) > Voxel.GetX(echelle.Entree))
                        clip = "dropDroite";
                    else if (Voxel.GetX(echelle.Sortie) < Voxel.GetX(echelle.Entree))
                        clip = "dropGauche";
                    else if (Voxel.GetZ(echelle.Sortie) > Voxel.GetZ(echelle.Entree))
                        clip = "dropDevant";
                    else if (Voxel.GetZ(echelle.Sortie) < Voxel.GetZ(echelle.Entree))
                        clip = "dropArriere";

                    ((Animation) GetComponent(typeof (Animation)))[clip].blendMode = AnimationBlendMode.Additive;
                    ((Animation) GetComponent(typeof (Animation))).Play(clip);
                    brixtron.animation.Play("drop");

                    delais = Time.time + 0.8f;
                    toggle = true;
                    while (delais > Time.time) {
                        ((Transform) GetComponent(typeof (Transform))).position = Voxel.GetVecteur(index) - Vector3.up / 2f;
                        // Halfway through the 0.8 second drop, with 0.4 seconds left, the clip
                        // switches to ladder_down. toggle makes it switch once.
                        if (toggle && delais - Time.time < 0.4f) {
                            toggle = false;
                            brixtron.animation.CrossFade("ladder_down");
                        }
                        yield return new WaitForSeconds(0);
                    }

                    var positionTemp = ((Transform) GetComponent(typeof (Transform))).position;
                    ((Animation) GetComponent(typeof (Animation))).Stop();

                    // A ladder of height 1 has no slide, so the drop alone carries the unit.
                    if (echelle.hauteur > 1) {
                        delais = Time.time + (echelle.hauteur - 1);
                        while (delais > Time.time) {
                            f = 1 - (delais - Time.time) / (echelle.hauteur - 1);
                            vecteur = Vector3.Lerp(positionTemp, Voxel.GetVecteur(destination), f);
                            @base.transform.position = vecteur;
                            transform.position = vecteur;
                            // This turns true once a second of the descent has passed. For
                            // example, with hauteur 4 the slide lasts 3 seconds and the first cell
                            // is released after 1. bloquePas keeps the release to a single pass.
                            if (delais < Time.time + (echelle.hauteur - 1) - 1) {
                                casesReservees = new int[]{destination}; // on detruit le tampon pour la premiere case quelle ne reste pas trop longtemps
                                // The voxel is cleared only while it still names this unit, so a
                                // unit that has already claimed the cell is not evicted.
                                if (!bloquePas && this == Architecte.GetVoxel(index).brixtron) Architecte.GetVoxel(index).brixtron = null;
                                bloquePas = true;
                            }
                            yield return new WaitForSeconds(0);
                        }
                        bloquePas = false;
                    }

                    transition = false;
                }
                else {
                    brixtron.animation.CrossFade("ladder_up");
                    // delais is set before the turning loop below, so time spent turning comes out
                    // of the climb time, and f can start above 0.
                    delais = Time.time + (echelle.hauteur - 1);
                    while(!Rotation(echelle.Entree + echelle.Entree - echelle.Index())) yield return new WaitForFixedUpdate();
                    transition = true;
                    while (delais > Time.time) {
                        f = 1 - (delais - Time.time) / (echelle.hauteur - 1);
                        vecteur = Vector3.Lerp(Voxel.GetVecteur(index), Voxel.GetVecteur(echelle.Index()) - Vector3.up / 2f, f);
                        @base.transform.position = vecteur;
                        transform.position = vecteur;
                        // On the way up the first cell is released 1.8 seconds into the climb
                        // rather than 1.
                        if (delais < Time.time + (echelle.hauteur - 1) - 1.8f) {
                            casesReservees = new int[]{destination}; // on detruit le tampon pour la premiere case quelle ne reste pas trop longtemps
                            if (!bloquePas && this == Architecte.GetVoxel(index).brixtron) Architecte.GetVoxel(index).brixtron = null;
                            bloquePas = true;
                        }
                        yield return new WaitForSeconds(0);
                    }
                    bloquePas = false;
                    clip = string.Empty;
                    if (Voxel.GetX(destination) > Voxel.GetX(index))
                        clip = "climbDroite";
                    else if (Voxel.GetX(destination) < Voxel.GetX(index))
                        clip = "climbGauche";
                    else if (Voxel.GetZ(destination) > Voxel.GetZ(index))
                        clip = "climbDevant";
                    else if (Voxel.GetZ(destination) < Voxel.GetZ(index))
                        clip = "climbArriere";

                    ((Animation) GetComponent(typeof (Animation)))[clip].blendMode = AnimationBlendMode.Additive;
                    ((Animation) GetComponent(typeof (Animation))).Play(clip);
                    brixtron.animation.CrossFade("climb");
                    delais = Time.time + 1.333333f;
                    while (delais > Time.time) {
                        ((Transform) GetComponent(typeof (Transform))).position = Voxel.GetVecteur(echelle.Index()) - Vector3.up / 2f;
                        yield return new WaitForSeconds(0);
                    }
                    ((Animation) GetComponent(typeof (Animation))).Stop(clip);
                    transition = false;
                }
                break;
        }
        index = destination;
        Architecte.GetVoxel(index).dejaMarche = 1;
        // Path data is reloaded from the new cell.
        PathNode.Load(index);
        Debug.Log(titNom + " sort de la porte " + @base.transform.position + ", " + Voxel.GetVecteur(index));
    }

    public virtual bool Rotation(int destination) {
        int enFace;
        // A destination in the same column, as on a ladder, needs no turn.
        if (Voxel.GetXZ(destination) == Voxel.GetXZ(index)) enFace = 1;
        else {
            vecteur = transform.InverseTransformPoint(Voxel.GetVecteur(destination));
            Vector3 angles = transform.eulerAngles;
            // The turn is at most 20 degrees per call, scaled by the clamped local x offset.
            angles.y = transform.eulerAngles.y + Mathf.Clamp(vecteur.x, -1, 1) * 20;
            transform.eulerAngles = angles;
            // calcul un peu limité car je calcul seulement l'angle dans l'axe I sans vectorielle
            if (vecteur.z < 0 && Mathf.Round(vecteur.x) == 0) {
                bool trouve = false;
                for (i = 0; i < navigateur.parcours.Length; i++) {
                    if (navigateur.parcours[i] != 0 && Voxel.GetX(navigateur.parcours[i]) != Voxel.GetX(index) && Voxel.GetZ(navigateur.parcours[i]) != Voxel.GetZ(index)) {
                        vecteur = transform.InverseTransformPoint(Voxel.GetVecteur(navigateur.parcours[i]));
                        angles = transform.eulerAngles;
                        angles.y = transform.eulerAngles.y + vecteur.x * 40;
                        transform.eulerAngles = angles;
                        trouve = true;
                        break;
                    }
                }
                if (!trouve || navigateur.Check() == 0 || Voxel.GetX(navigateur.parcours[i]) == Voxel.GetX(index) || Voxel.GetZ(navigateur.parcours[i]) == Voxel.GetZ(index)) {
                    angles = transform.eulerAngles;
                    angles.y = transform.eulerAngles.y + (UnityEngine.Random.value <= 0.5f ? -20 : 20);
                    transform.eulerAngles = angles;
                }
            }
            // vecteur was measured before this call's turn, and may point at a path cell instead
            // of the destination. So true means the point was within half a unit of straight ahead
            // when the call began.
            enFace = vecteur.z >= 0 && Mathf.Round(vecteur.x) == 0 ? 1 : 0;
        }
        return enFace != 0;
    }

    public virtual bool Rotation2(int destination) {
        return Rotation2(Voxel.GetVecteur(destination));
    }

    public virtual bool Rotation2(Vector3 destination) {
        return Rotation2(destination, 1);
    }

    public virtual bool Rotation2(Vector3 destination, float vitesse) {
        int enFace;
        if (destination.x == Voxel.GetX(index) && destination.z == Voxel.GetZ(index)) enFace = 1;
        else {
            var pos = destination - transform.position;
            float angle = Vector2.Angle(new Vector2(transform.forward.x, transform.forward.z), new Vector2(pos.x, pos.z));
            // Within 1 degree the unit counts as facing and stops turning.
            if (angle >= 1) {
                pos = transform.InverseTransformPoint(destination);
                Vector3 angles = transform.eulerAngles;
                // The turn is at most 12 * vitesse degrees per call and never overshoots the
                // remaining angle. With vitesse 1 and 30 degrees left, it takes three calls: 12,
                // 12, then 6.
                angles.y = transform.eulerAngles.y + Mathf.Min(12 * vitesse, angle) * (pos.x <= 0 ? -1 : 1);
                transform.eulerAngles = angles;
                enFace = 0;
            }
            else enFace = 1;
        }
        return enFace != 0;
    }

    public virtual IEnumerator RoutineDeBataille() {
        Brixtron cible;

        yield return new WaitForSeconds(0);
        // instructions[0] is expected as a list of "Attaquer", a target and a flag. Anything else
        // ends the routine at once.
        if (instructions.length == 0 || !Equals(((IList) instructions[0])[0], "Attaquer")) yield break;
        // An attack order with no target and no partner is dropped.
        if (((IList) instructions[0])[1] == null && concept["Syncronisé"] == null) {
            instructions.RemoveAt(0);
            yield break;
        }
        else cible = (Brixtron) ((IList) instructions[0])[1];

        // With no named target, or when the third instruction entry is false, the synced partner
        // is fought instead.
        if (cible == null || Equals(((IList) instructions[0])[2], false))
            if (RuntimeServices.ToBool(concept["Syncronisé"]))
                cible = (Brixtron) concept["Syncronisé"];

        SimpleEvent Perturber = delegate() {
            Neo.bataille.ajouterPerturbation();
        };

        // The handshake runs unless both units already point at each other. On "oui", this unit
        // becomes arbiter on both sides.
        if (!RuntimeServices.ToBool(concept["Syncronisé"]) || !Equals(cible.concept["Syncronisé"], this)) {
            if (Dialogue(cible, "Est-ce qu'on se syncronise?") == "oui") {
                concept["Syncronisé"] = cible;
                cible.concept["Syncronisé"] = this;
                concept["Arbritre"] = this;
                cible.concept["Arbritre"] = this;
            }
            else {
                // If the handshake is refused, the unit falls back to the target named in the
                // instruction and fights unsynced.
                cible = (Brixtron) ((IList) instructions[0])[1];
                concept.Remove("Syncronisé");
                concept.Remove("Arbritre");

                while (CheckPortee(cible) && !Rotation(cible.index))
                    yield return new WaitForFixedUpdate();

                if (cible) PrepareAttaque(this, cible, false);
            }
        }

        if (RuntimeServices.ToBool(concept["Syncronisé"])) {
            if (Equals(concept["Arbritre"], this)) {
                while (!Rotation(cible.index)) {
                    if (!CheckSyncroPortee(cible) || cible.concept.Contains("Je suis prêt")) {
                        break;
                    }
                    yield return new WaitForFixedUpdate();
                }

                if (!CheckSyncroPortee(cible)) {
                    concept.Remove("Syncronisé");
                    PrepareAttaque(this, cible, false);
                }
                else {
                    logger.Info("Je suis le serveur et nous sommes près");
                    Brixtron solmerexA = this;
                    Brixtron solmerexB = cible;
                    // The partner replies on its own reply table. Whoever answers "moi" is passed
                    // first to PrepareAttaque as the striker.
                    if (Dialogue(cible, "À qui l'honneur?") == "moi") {
                        solmerexA = cible;
                        solmerexB = this;
                    }
                    PrepareAttaque(solmerexA, solmerexB, true);
                    // The partner's ready flag is cleared once both actions are set, so a waiting
                    // partner goes on with its own at once.
                    cible.concept.Remove("Je suis prêt");
                }
            }
            else {
                while (CheckSyncroPortee(cible) && !Rotation(cible.index)) yield return new WaitForFixedUpdate();

                if (!CheckPortee(cible)) yield break;
                // The client signals readiness and then waits for it to be cleared, or for the
                // pair to leave synced range. Meanwhile the arbiter fills in both units' "action
                // de combat"; a client whose action is set already does not wait.
                if (!concept.Contains("action de combat")) concept["Je suis prêt"] = true;
                while (CheckSyncroPortee(cible) && concept.Contains("Je suis prêt")) {
                    yield return new WaitForFixedUpdate();
                }

                logger.Info("Je suis le client et nous sommes près");
            }
        }

        if (concept.Contains("action de combat")) {
            Log(concept["action de combat"] as string + Time.time);
            brixtron.animation.CrossFade("footman");
            switch (concept["action de combat"] as string) {
                case "Attaque" :
                    if (Mechant()) animations.CrossFade("ShortBlow");
                    else animations.CrossFade("sword");
                    concept["occupé dans le combat"] = true;
                    // The disturbance is relayed at delaisIn, but no later than 0.5 seconds into
                    // the swing.
                    Neo.Relais(Perturber, Mathf.Min(animations.delaisIn, 0.5f));
                    son.Generique("Bricktron_Attack_Strong");
                    yield return new WaitForSeconds(animations.delaisIn);
                    // Damage lands only if the target is still alive, within aptitudes.portee
                    // horizontally and less than 2 cells apart vertically when the strike
                    // resolves. Otherwise a miss sound plays.
                    if (cible && !(Voxel.GetDistXZ(cible.index, index) > aptitudes.portee) && Voxel.GetDistY(cible.index, index) < 2 ) {
                        Neo.Message(cible, "Dommage", new Hash(){{"qte", concept["qté de dommage"]}, {"origine", Calcule.RotateAround(transform.position,cible.transform.position, 3)}, {"expediteur", gameObject}, {"poussee", aptitudes.knockBack}});
                        son.Generique("Sword_Hit_Strong", !cible.Mechant() ? "Bricktron" : "Corruptron");
                    }
                    else son.Generique("Miss");
                    yield return new WaitForSeconds(animations.delaisOut);
                    concept.Remove("occupé dans le combat");
                    break;
                case "Attaque interrompue" :
                    animations.CrossFade("ShortBlow");
                    concept["occupé dans le combat"] = true;
                    Neo.Relais(Perturber, Mathf.Min(animations.delaisIn, 0.5f));
                    son.Generique("Bricktron_Attack");
                    yield return new WaitForSeconds(1);
                    if (cible && !(Voxel.GetDistXZ(cible.index, index) > aptitudes.portee) && Voxel.GetDistY(cible.index, index) < 2) {
                        Neo.Message(cible, "Dommage", new Hash(){{"qte", concept["qté de dommage"]}, {"origine", Calcule.RotateAround(transform.position,cible.transform.position, 3)}, {"expediteur", gameObject}, {"poussee", aptitudes.knockBack}});
                        son.Generique("Sword_Hit", !cible.Mechant() ? "Bricktron" : "Corruptron");
                    }
                    else son.Generique("Miss");
                    concept.Remove("occupé dans le combat");
                    break;
                case "Subit" :
                    concept["occupé dans le combat"] = true;
                    yield return new WaitForSeconds(0.75f);
                    yield return new WaitForSeconds(0.25f);
                    concept.Remove("occupé dans le combat");
                    break;
                case "Bloque" :
                    concept["occupé dans le combat"] = true;
                    yield return new WaitForSeconds(0.5f);
                    brixtron.animation.CrossFade("shield");
                    yield return new WaitForSeconds(0.5f);
                    concept.Remove("occupé dans le combat");
                    break;
            }
            // Sync state is cleared after every exchange, so the next round has to negotiate
            // again.
            concept.Remove("action de combat");
            concept.Remove("Syncronisé");
            concept.Remove("Arbritre");
            brixtron.animation.CrossFade("footman");
            yield return new WaitForSeconds(0.25f);
        }
        // This is set on every exit that reaches the end, including when no combat action was
        // assigned.
        concept["fin de la séquence de combat"] = true;
    }
    

    public virtual void PrepareAttaque(Brixtron a, Brixtron b, bool syncro) {
        a.concept["qté de dommage"] = Arbitre.Dommage(a, b, false);
        // The values are untyped, so the comparison goes through the Boo runtime. Damage at or
        // above the defender's pv breaks the guard.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", a.concept["qté de dommage"], b.aptitudes.pv))) { // brise la garde
            a.concept["action de combat"] = "Attaque";
            // The defender's action is set only in a synced exchange. Unsynced, only the attacker
            // acts.
            if (syncro) b.concept["action de combat"] = "Subit";
        }
        else {
            a.concept["action de combat"] = "Attaque interrompue";
            if (syncro) b.concept["action de combat"] = "Bloque";
        }
    }

    public virtual bool CheckSyncro(Brixtron autre) {
        // Sync counts only when the other unit is running its battle routine and points back at
        // this one.
        return RuntimeServices.ToBool(autre.concept["Routine de bataille"]) && Equals(autre.concept["Syncronisé"], this);
    }

    public virtual bool CheckSyncroPortee(object autre) {
        return CheckSyncro((Brixtron) autre) && CheckPortee((Brixtron) autre);
    }

    public virtual string Dialogue(Brixtron autre, string message){
        try {
            // Replies run on the responder's table with the asker passed in. Any exception,
            // including an unknown message, yields an empty string, which matches no expected
            // answer and so reads as a refusal.
            return autre.repliques[message](this);
        }
        catch (Exception e) {
            logger.Warn("dialogue invalide " + e);
            return string.Empty;
        }
    }
    public virtual void BuildDialogue() {
        repliques = new Dictionary<string, Reply>();
        repliques["Es-tu en mesure de bloquer?"] = delegate(Brixtron x) {
            // Inside these replies, this is the responder and x is the asker. The asker's
            // instruction is retargeted to the responder unless its flag is falsy and it says it
            // is attacking.
            if (!RuntimeServices.ToBool(((IList) x.instructions[0])[2]))
                if (x.Dialogue(this, "Que fais-tu?") == "d'attaque")
                    return null;

            ((IList) x.instructions[0])[1] = this;
            ((IList) x.instructions[0])[2] = false;
            return null;
        };
        repliques["Est-ce qu'on se syncronise?"] = delegate(Brixtron x) {
            // The answer is "oui" if the asker has no partner. It is also "oui" if the asker is
            // synced to someone else and "en transe" is exactly false, and a missing key does not
            // count as false.
            if (!x.concept.Contains("Syncronisé") || !Equals(x.concept["Syncronisé"], this) && Equals(x.concept["en transe"], false))
                return "oui";
            else
                return "non";
        };
        repliques["À qui l'honneur?"] = delegate(Brixtron x) {
            // The first asker finds the flag unset and gets "moi" while the flag is raised. A
            // second ask then gets "toi".
            if (RuntimeServices.ToBool(concept["Je suis prêt"]))
                return "toi";
            concept["Je suis prêt"] = true;
            return "moi";
        };
    }
    
    public virtual Brixtron EstSyncro() {
        Brixtron other = (Brixtron) concept["Syncronisé"];
        // Only a mutual link counts, and a one-sided Syncronisé yields null.
        return other && other.concept.Contains("Syncronisé") && Equals(other.concept["Syncronisé"], this) ? other : null;
    }

    public virtual bool PeutSyncro(Brixtron autre) {
        Brixtron partenaire = EstSyncro();
        // True when the unit is free or already paired with autre.
        return partenaire == null || partenaire == autre;
    }

    public virtual Brixtron EnnemiLePlusProche(int distance) {
        Brixtron proche = null;
        foreach (Brixtron x in liste) {
            if (CibleValide(x)) {
                // The first valid candidate that is reachable becomes the baseline. Later ones
                // replace it only when closer and also reachable.
                if (proche == null) { // initialisation
                    if (JeMeRendTu(x.index)) proche = x;
                    continue;
                }
                if (Calcule.IsPlusProche(index, x.index, proche.index))
                    if (JeMeRendTu(x.index))
                        proche = x;
            }
        }
        
        // The range test applies only to the winner, with squared distances, so 5 compares against
        // 25. If the nearest is out of range, all are, and the result is null. An empty list also
        // yields null.
        if (proche && Calcule.GetSqrDistance(index, proche.index) > distance*distance)
            proche = null;
        return proche;
    }

    public virtual Brixtron EnnemiLePlusProche(int distance, Contrainte contrainte) {
        Brixtron proche = null;
        foreach (Brixtron x in liste) {
            if (CibleValide(x)) {
                // This works like the overload above, with the caller's constraint in place of the
                // reachability test.
                if (proche == null) { // initialisation
                    if (contrainte(x)) proche = x;
                    continue;
                }
                if (Calcule.IsPlusProche(index, x.index, proche.index))
                    if (contrainte(x))
                        proche = x;
            }
        }

        if (proche && Calcule.GetSqrDistance(index, proche.index) > distance*distance) 
            proche = null;

        return proche;
    }
}

// The unit's state, its start, the interfaces it implements and the helpers the order
// loop (Action), the movement loop (GestionDuDeplacement) and the step coroutines call.
public partial class Brixtron {

    /// <summary>Every living unit; Groupe reads it by position (length, indexer).</summary>
    public class Liste : List<Brixtron> {
        public int length { get { return Count; } }
    }

    /// <summary>What a class of unit can take and give in a fight.</summary>
    public class Aptitudes {
        public int pv;
        /// <summary>Reach in cells, on the horizontal (Voxel.GetDistXZ).</summary>
        public float portee = 1;
        /// <summary>Push given with each blow; a unit pushed falls over for a while.</summary>
        public float knockBack;

        public static Aptitudes Pour(string classe) {
            switch (classe) {
                case "Corruptron": return new Aptitudes { pv = 12 };
                case "Biftron": return new Aptitudes { pv = 20, knockBack = 2 };
                default: return new Aptitudes { pv = 10 };
            }
        }
    }

    /// <summary>The combat clips of the model: delaisIn is the time from the swing to the hit, delaisOut the time after it.</summary>
    public class Animations {
        public Animation animation;
        public float delaisIn = 0.5f, delaisOut = 0.5f;
        public void CrossFade(string clip) { animation.CrossFade(clip); }
    }

    /// <summary>The unit's sound events; the variant (a surface, a side) goes in the SFX_Surface switch.</summary>
    public class Son {
        public GameObject emetteur;
        public void Generique(string evenement) { AkSoundEngine.PostEvent(evenement, emetteur); }
        public void Generique(string evenement, string variante) {
            AkSoundEngine.SetSwitch("SFX_Surface", variante, emetteur);
            AkSoundEngine.PostEvent(evenement, emetteur);
        }
    }

    /// <summary>The last value logged under each category and key, for watching a unit.</summary>
    public class Observateur {
        public Dictionary<string, Hashtable> categories = new Dictionary<string, Hashtable>();
        public void Log(string categorie, string cle, object valeur) {
            if (!categories.ContainsKey(categorie)) categories[categorie] = new Hashtable();
            categories[categorie][cle] = valeur;
        }
    }

    public static Liste liste = new Liste();

    /// <summary>Identity: prenom is the unit's number (groups and saves hold it), type 1 is the enemy side.</summary>
    public int prenom, type;
    public string titNom, classe = "Ouvrier", mode = "", marche = "walk", philactere = "";
    /// <summary>What the player asked for (ChangerIntention), and the name of its move ("Deplacement").</summary>
    public UnityScript.Lang.Array intention;
    public string contexte;
    public Joueur joueur;
    public Aptitudes aptitudes;
    public int index;
    /// <summary>Orders, each an Array [name, arguments...]; the head one is carried out.</summary>
    public UnityScript.Lang.Array instructions = new UnityScript.Lang.Array();
    public Hashtable concept = new Hashtable();
    public Navigateur navigateur;
    public Contenant sac = new Contenant(-1, 20);
    /// <summary>The material mask carried, as shown on the model.</summary>
    public int chargement;
    public Groupe groupe;
    public Spawn spawn { get; set; }
    public Neo neo;
    public Log logger;
    public Observateur observateur = new Observateur();
    public Son son;
    public Animations animations;
    public Dictionary<string, Reply> repliques;
    /// <summary>The model (Bricktron), the hand sockets (2: left, 5: right), the bow, the face, the load shown.</summary>
    public GameObject brixtron, @base, rigidRoot, arc, face, charge;
    public GameObject[] socket;
    public Vector3 vecteur;
    public bool transition, bloquePas, phaseOut, chuteLibre, b;
    public float chuteDelais;
    public int i, selection, dernierArbre;
    /// <summary>Cells whose voxels this unit holds (the unit's cell, and its destination during a step).</summary>
    public int[] casesReservees = new int[0];
    int[] casesTenues = new int[0];

    /// <summary>The name of the head order, or null.</summary>
    public string instruction {
        get { return instructions.length != 0 ? ((IList) instructions[0])[0] as string : null; }
    }

    /// <summary>"Deplacement" while a step is under way.</summary>
    public string enProgre {
        get { return transition ? "Deplacement" : null; }
    }

    public static Brixtron Get(int prenom) {
        return liste.Find(x => x.prenom == prenom);
    }

    // The model is built here: a root that turns and carries the additive clips, the model with its
    // clips, its skin, six sockets, the bow with its arrow, the face and the load shown.
    public virtual void Awake() {
        liste.Add(this);
        gameObject.AddComponent(typeof(Animation));
        rigidRoot = gameObject;
        brixtron = Enfant("Bricktron", gameObject);
        brixtron.AddComponent(typeof(Animation));
        Enfant("Biftron_MESH_Skin", brixtron).AddComponent(typeof(Renderer));
        socket = new GameObject[6];
        for (int k = 0; k < socket.Length; k++) socket[k] = Enfant("Socket" + k, brixtron);
        // The hands, before the unit: the left one (2) tears rocks out of the ground in front.
        socket[2].transform.localPosition = new Vector3(0.4f, 0.3f, 0.6f);
        socket[5].transform.localPosition = new Vector3(-0.4f, 0.3f, 0.6f);
        // The bow hangs by the left hand, not in it: what the left socket holds is a rock torn out.
        // It is hidden until the unit is equipped with it (SetEquipement).
        arc = Enfant("Arc", brixtron);
        arc.transform.localPosition = socket[2].transform.localPosition;
        ((Renderer) Enfant("Fleche", arc).AddComponent(typeof(Renderer))).enabled = false;
        arc.SetActive(false);
        face = Enfant("Face", brixtron);
        // The expressions (Visagiste shows one child of the face); Normal is worn at first.
        foreach (string e in new[] { "Normal", "Content", "Fache" }) Enfant(e, face).SetActive(e == "Normal");
        charge = Enfant("Chargement", socket[5]);
        charge.SetActive(false);
        @base = new GameObject("Base");
        son = new Son { emetteur = gameObject };
        animations = new Animations { animation = brixtron.animation };
    }

    static GameObject Enfant(string nom, GameObject parent) {
        GameObject enfant = new GameObject(nom);
        enfant.transform.parent = parent.transform;
        enfant.transform.localPosition = Vector3.zero;
        return enfant;
    }

    public virtual void Start() {
        neo = Architecte.neo;
        spawn = Spawn.Local();
        logger = (Log) gameObject.AddComponent(typeof(Log));
        if (aptitudes == null) aptitudes = Aptitudes.Pour(classe);
        navigateur = new Navigateur(this);
        BuildDialogue();
        transform.position = @base.transform.position = Voxel.GetVecteur(index) - Vector3.up / 2f;
        StartCoroutine(Action());
        StartCoroutine(GestionDuDeplacement());
        if (Mechant()) StartCoroutine(Reflexion());
        else StartCoroutine(Travail());
    }

    // Each frame the unit takes the voxels of its reserved cells that are free, and lets go of the
    // ones it no longer reserves (only where they still name it). Between steps it stands on its
    // cell (a teleport moves it there).
    public virtual void Update() {
        if (!transition && !chuteLibre && !phaseOut) transform.position = Voxel.GetVecteur(index) - Vector3.up / 2f;
        foreach (int c in casesTenues)
            if (System.Array.IndexOf(casesReservees, c) < 0) Liberer(c);
        foreach (int c in casesReservees)
            if (c != 0 && Architecte.GetVoxel(c).brixtron == null) Architecte.GetVoxel(c).brixtron = this;
        casesTenues = casesReservees;
        if (!transition) @base.transform.position = transform.position;
    }

    void Liberer(int c) {
        Voxel v = Architecte.GetVoxel(c, false);
        if (v != null && v.brixtron == this) v.brixtron = null;
    }

    public virtual void OnDestroy() {
        foreach (int c in casesTenues) Liberer(c);
        liste.Remove(this);
        Destroy(@base);
    }

    /// <summary>Message handler: {qte, origine, expediteur[, poussee]}. At 0 pv the unit dies; a push knocks it over.</summary>
    public virtual void Dommage(Hashtable h) {
        aptitudes.pv -= Convert.ToInt32(h["qte"]);
        if (aptitudes.pv <= 0) {
            if (groupe != null) groupe.Retrait(this);
            EnleverDansListe(this);
            Ame.Nouvelle(titNom, transform.position);
            Architecte.RemoveComponent(gameObject);
            return;
        }
        float poussee = h["poussee"] == null ? 0 : Convert.ToSingle(h["poussee"]);
        if (poussee > 0 && !chuteLibre) {
            chuteLibre = true;
            chuteDelais = 0;
            Physicalise(true);
            rigidRoot.rigidbody.velocity = ((transform.position - (Vector3) h["origine"]).normalized + Vector3.up) * poussee;
        }
    }

    /// <summary>Whether the unit carries out its orders: not while it tumbles; phased out, it only hears the order that brings it back.</summary>
    public virtual bool Actif() { return !chuteLibre && (!phaseOut || instruction == "PhaseIn"); }

    public virtual bool Mechant() { return type == 1; }

    public virtual bool isMine() { return !Neo.modeMP || spawn == null || spawn.owner == AIGlobal.joueur[0]; }

    public virtual void Idle() {
        if (!transition) brixtron.animation.CrossFade("idle");
    }

    public virtual void Log(string message) { logger.Debug(titNom + " : " + message); }

    public virtual string TestAction() { return titNom + " fait " + (instruction ?? "rien"); }

    public virtual int[] QuickList(int c) { return new int[]{c}; }

    /// <summary>Nonzero when the cell is held by this unit (a door stays open for it).</summary>
    public virtual int AReserveLaCase(int c) { return System.Array.IndexOf(casesReservees, c) >= 0 ? 1 : 0; }

    public virtual bool CheckSelection() { return selection != 0; }

    // Orders. ClearInstructions also stops a step that is still waiting for its cell.
    public virtual void ClearInstructions() {
        instructions.Clear();
        concept["stop deplacement"] = true;
    }

    public virtual void SetInstruction(UnityScript.Lang.Array ordre) { SetInstruction(ordre, new string[0]); }

    /// <summary>The order replaces the queue, except the orders named in garder, which follow it.</summary>
    public virtual void SetInstruction(UnityScript.Lang.Array ordre, string[] garder) {
        var gardees = new List<object>();
        foreach (IList o in instructions)
            if (System.Array.IndexOf(garder, o[0]) >= 0) gardees.Add(o);
        instructions.Clear();
        instructions.Push(ordre);
        foreach (object o in gardees) instructions.Push(o);
    }

    public virtual void AddInstruction(UnityScript.Lang.Array ordre) { instructions.Push(ordre); }

    public virtual void RemoveInstructions(int rang) {
        if (rang < instructions.length) instructions.RemoveAt(rang);
    }

    /// <summary>Drops the head order if it has that name.</summary>
    public virtual void Oublie(string ordre) {
        if (instruction == ordre) instructions.RemoveAt(0);
    }

    /// <summary>The player's wishes: "Aller" to a cell walks there.</summary>
    public virtual void ChangerIntention(UnityScript.Lang.Array nouvelle) {
        intention = nouvelle;
        if (Equals(nouvelle[0], "Aller")) {
            contexte = "Deplacement";
            SetInstruction(new UnityScript.Lang.Array("Deplacement", nouvelle[1], false));
        }
    }

    /// <summary>True when one of the orders is aimed at this ghost block.</summary>
    public virtual bool CheckIntentions(CubeFantome fantome) {
        foreach (IList o in instructions)
            if (o.Count > 1 && Equals(o[1], fantome)) return true;
        return false;
    }

    /// <summary>A mode change: "Defendre" remembers the cell the unit defends, which keeps its chases near.</summary>
    public virtual void RelaisChangementMode() {
        if (mode == "Defendre") concept["reference"] = index;
        else concept.Remove("reference");
    }

    /// <summary>Gives the other loop, and in multiplayer the network, a tick before the queue is read again.</summary>
    public virtual IEnumerator NetworkYield() {
        yield return new WaitForFixedUpdate();
        if (Neo.modeMP) yield return new WaitForSeconds(0.1f);
    }

    /// <summary>Walks (in the anim clip) to destination once its voxel names this unit, 0.5 s a cell.</summary>
    public virtual IEnumerator Deplacement(int destination, string anim) {
        if (destination == -1) yield break;
        casesReservees = new int[]{index, destination};
        if (Architecte.GetVoxel(destination).brixtron != this) {
            Idle();
            var depart = Time.time;
            while (Architecte.GetVoxel(destination).brixtron != this) {
                yield return new WaitForSeconds(0);
                if (RuntimeServices.ToBool(concept["stop deplacement"])) {
                    concept.Remove("stop deplacement");
                    yield break;
                }
                if (depart < Time.time - 2) yield break;
            }
        }
        brixtron.animation.CrossFade(anim);
        Vector3 debut = Voxel.GetVecteur(index) - Vector3.up / 2f, fin = Voxel.GetVecteur(destination) - Vector3.up / 2f;
        float duree = 0.5f * Vector3.Distance(debut, fin), t0 = Time.time;
        transition = true;
        while (Time.time < t0 + duree) {
            Rotation(destination);
            vecteur = Vector3.Lerp(debut, fin, (Time.time - t0) / duree);
            transform.position = @base.transform.position = vecteur;
            yield return new WaitForFixedUpdate();
        }
        transform.position = @base.transform.position = fin;
        index = destination;
        transition = false;
        Architecte.GetVoxel(index).dejaMarche = 1;
    }

    /// <summary>Puts the model on the ground under the base (during a passage).</summary>
    public virtual void SurfaceRaycast() {
        RaycastHit hit;
        transform.position = Physics.Raycast(@base.transform.position + Vector3.up, Vector3.down, out hit, 2) ? hit.point : @base.transform.position;
    }

    /// <summary>Lets the body fall and roll (a rigidbody on the root), or stand again.</summary>
    public virtual void Physicalise(bool actif) {
        if (actif) rigidRoot.AddComponent(typeof(Rigidbody));
        else Destroy(rigidRoot.rigidbody);
    }

    /// <summary>Shows the load carried (none for 0).</summary>
    public virtual void SetMeshChargement(int c) {
        charge.SetActive(c != 0);
        charge.name = "Chargement " + c;
    }

    public virtual void SetEquipement(string outil) {
        arc.SetActive(outil == "BOW" || outil == "ARC");
    }

    /// <summary>Makes the unit weak: one blow kills it.</summary>
    public virtual void RendrePoche() { aptitudes.pv = 1; }

    /// <summary>Puts down what the unit carries in front of it: an object held, or its materials as debris.</summary>
    public virtual void Deposer() {
        if (sac.contenu == 0) return;
        Vector3 devant = transform.TransformPoint(Vector3.forward);
        if ((sac.contenu & Contenant.exception) != 0) {
            Component objet = sac[sac.contenu & Contenant.exception] as Component;
            if (objet) {
                objet.transform.parent = neo.transform;
                objet.transform.position = devant;
                if (objet is Behaviour) ((Behaviour) objet).enabled = true;
            }
        }
        else
            for (int t = 1; t <= sac.contenu; t <<= 1)
                if ((sac.contenu & t) != 0) Garnotte.Nouvelle(devant + Vector3.up / 2f, sac.Quantite(t), t, false);
        if (Neo.modeMP && isMine()) spawn.owner.UnequipEntity(spawn.viewID, sac.contenu, 1);
        sac.Vider();
        chargement = 0;
        SetMeshChargement(0);
    }

    public virtual void EnleverDansListe(Brixtron x) { liste.Remove(x); }

    // Targets and reach.
    /// <summary>A unit of the other side (given itself, by its voxel or by its cell) that is not phased out.</summary>
    public virtual bool CibleValide(object o) {
        Brixtron x = o is Voxel ? ((Voxel) o).brixtron : o is int ? Architecte.GetVoxel((int) o).brixtron : o as Brixtron;
        return x && x != this && !x.phaseOut && x.Mechant() != Mechant();
    }

    /// <summary>Whether a unit (alive) or a cell is within reach of this unit.</summary>
    public virtual bool CheckPortee(object cible) {
        Brixtron x = cible as Brixtron;
        if (cible is Brixtron) return x && CheckPortee(x.index, index);
        return cible != null && CheckPortee(Convert.ToInt32(cible), index);
    }

    public virtual bool CheckPortee(int a, int b) {
        return Voxel.GetDistXZ(a, b) <= aptitudes.portee && Voxel.GetDistY(a, b) < 2;
    }

    /// <summary>Whether the cell can be walked to from here (links up to a climb, at most 4096 cells visited).</summary>
    public virtual bool JeMeRendTu(int cible) {
        if (cible == index) return true;
        int passage = ++PathFinding.pId;
        var file = new Queue<int>();
        file.Enqueue(index);
        Architecte.GetVoxel(index).pId = passage;
        for (int n = 0; file.Count != 0 && n < 4096; n++) {
            int[] noeud = PathNode.Load(file.Dequeue());
            if (noeud == null) continue;
            for (int k = 0, p = 0; p < PathNode.AUCUNE; ) {
                if (PathNode.Reload(noeud) == 0 || PathNode.Check(k, (byte) p) == 0) { p++; continue; }
                k++;
                if (PathNode.next[0] == cible) return true;
                Voxel v = Architecte.GetVoxel(PathNode.next[0]);
                if (v.pId != passage) {
                    v.pId = passage;
                    file.Enqueue(v.index);
                }
            }
        }
        return false;
    }

    /// <summary>Where this unit believes the target is: enemies go by what their strategy perceived (0: unknown).</summary>
    public virtual int GetPositionConnue(Brixtron cible) {
        Strategy strategie;
        if (!cible) return 0;
        if (Mechant() && Neo.strategies.TryGetValue(typeof(EnemyStrategy), out strategie)) return ((EnemyStrategy) strategie).GetPosition(cible);
        return cible.index;
    }

    /// <summary>
    /// Corner cutting: nonzero (the cell) when the route's second cell is a diagonal neighbour on the
    /// same level, reached by a diagonal link (permission 1), and both corner cells (direction and the other) are open.
    /// </summary>
    public virtual int CheckDiagonale(int direction) {
        int suivante = navigateur.parcours[1];
        if (suivante <= 0 || Voxel.GetY(suivante) != Voxel.GetY(index) || Voxel.GetY(direction) != Voxel.GetY(index)
            || Mathf.Abs(Voxel.GetX(suivante) - Voxel.GetX(index)) != 1 || Mathf.Abs(Voxel.GetZ(suivante) - Voxel.GetZ(index)) != 1
            || !Ouverte(direction) || !Ouverte(index + suivante - direction))
            return 0;
        PathNode.Load(index);
        return PathNode.PermissionVers(suivante) == 1 ? suivante : 0;
    }

    bool Ouverte(int c) {
        Voxel v = Architecte.GetVoxel(c);
        return v.Marchable() && v.obstacle == null && (v.brixtron == null || v.brixtron == this);
    }

    /// <summary>The object in the way of the step from a to b: the ladder taken at a toward b, or the obstacle on b; or null.</summary>
    public virtual object PorteOuObstacle(int a, int b) {
        Echelle echelle;
        if (Echelle.cases.TryGetValue(a, out echelle) && (b == echelle.Entree || b == echelle.Sortie)) return echelle;
        ObjetDynamique o = Architecte.GetVoxel(b).obstacle;
        return o != null && o.Check(b) ? o : null;
    }

    /// <summary>The door in the way of the step from a to b, or null.</summary>
    public virtual object JustePorte(int a, int b) {
        object o = PorteOuObstacle(a, b);
        return o is Porte || o is VieillePorte ? o : null;
    }

    /// <summary>An enemy breaks what has hit points.</summary>
    public virtual bool PeutBriser(ObjetDynamique o) { return o != null && o.pv > 0; }

    /// <summary>A built block an enemy may break: solid, not invincible, not natural ground.</summary>
    public virtual bool VoxelABriser(Voxel v) { return v != null && v.check && !v.invincible && !v.GetTerrain(); }

    public virtual bool VoxelABriser(int c) { return VoxelABriser(Architecte.GetVoxel(c)); }

    // Interfaces.
    public virtual int Donne() { return sac.contenu; }

    public virtual Contenant GetContenant() { return sac; }

    public virtual void PopulateObject(string json) { JsonConvert.PopulateObject(json, this); }

    /// <summary>Sets the fields named by the keys (numbers and text converted to the field's type).</summary>
    public virtual void PopulateObject(Hashtable ht) {
        foreach (DictionaryEntry e in ht) {
            var champ = GetType().GetField((string) e.Key);
            if (champ != null) champ.SetValue(this, e.Value is IConvertible ? Convert.ChangeType(e.Value, champ.FieldType) : e.Value);
        }
    }
}

// The enemy's thinking (units of type 1), once a second: the player units in sight are reported to
// the enemy strategy (which keeps where each was last seen), which is then asked whom to hunt
// (Consulter answers a unit in concept["Reponse"], kept as concept["Cible"]; Consulter2 sets the
// mode "Chasser" or "Explorer"). A hunter chases its target (Poursuivre) and attacks it in reach; a
// unit with no target and no orders takes the strategy's answer to ConsulterRelax as its order
// (Errer, Evaluer or Defoncer).
public partial class Brixtron {

    /// <summary>How far an enemy sees player units, in cells.</summary>
    public static int vue = 20;

    public virtual IEnumerator Reflexion() {
        while (true) {
            yield return new WaitForSeconds(1);
            Strategy s;
            if (!Actif() || !Neo.strategies.TryGetValue(typeof(EnemyStrategy), out s)) continue;
            EnemyStrategy strategie = (EnemyStrategy) s;
            Detective.Contraindre(x => CibleValide(x));
            foreach (Brixtron x in Detective.CheckSphere(index, vue))
                if (!strategie.UpToDate(x)) strategie.UpdatePosition(x);
            Brixtron cible = concept["Cible"] as Brixtron;
            if (!cible || strategie.GetPosition(cible) == 0) concept.Remove("Cible");
            concept.Remove("Reponse");
            strategie.Consulter(this);
            if (concept["Reponse"] is Brixtron) concept["Cible"] = concept["Reponse"];
            strategie.Consulter2(this);
            cible = concept["Cible"] as Brixtron;
            if (mode == "Chasser" && cible) {
                if (CheckPortee(cible)) {
                    if (instruction != "Attaquer") SetInstruction(new UnityScript.Lang.Array("Attaquer", cible, true));
                }
                else if (instruction != "Poursuivre" || !Equals(ArgumentInstruction(1), cible))
                    SetInstruction(new UnityScript.Lang.Array("Poursuivre", cible, 0, 0));
            }
            else if (instructions.length == 0) {
                strategie.ConsulterRelax(this);
                if (concept["Reponse"] is UnityScript.Lang.Array) SetInstruction((UnityScript.Lang.Array) concept["Reponse"]);
            }
        }
    }
}

// A worker's jobs. Twice a second a unit of a group that has no orders asks its group for the next
// job. A build group gives the nearest of its ghost blocks that the Poser order would lay, that is
// out of quarantine and that no other worker holds (one at it, or walking to it from nearer); the
// worker claims it, takes the material from the nearest container that has it when its hands lack
// it (Prendre), walks up and lays it. A route that fails puts the ghost in quarantine, longer each
// time (SignalerUnEchec); one that arrives ends it (SignalerUnSucces); a worker whose ghost a nearer
// one took drops its orders. A mine group gives the nearest cell of its plan (Creuser, from a cell
// beside it), a cutting group the nearest standing tree of its area (Couper) when Neo's build
// strategy lets trees be cut.
public partial class Brixtron {

    public virtual IEnumerator Travail() {
        while (true) {
            yield return new WaitForSeconds(0.5f);
            if (!Actif() || instructions.length != 0 || !Groupe.Exists(groupe) || groupe.stop || !groupe.Permission()) continue;
            CubeFantome fantome = ProchainFantome();
            if (fantome != null) {
                fantome.brixtron = this;
                int besoin = fantome.GetRessource();
                if (!fantome.anti && (chargement & besoin) == 0) {
                    ObjetDynamique source = Source(besoin);
                    AddInstruction(new UnityScript.Lang.Array("Deplacement", Abord(source.GetCases()[0], (AvecAcces) source), false));
                    AddInstruction(new UnityScript.Lang.Array("Prendre", besoin, source, source.GetCases()[0]));
                }
                AddInstruction(new UnityScript.Lang.Array("Deplacement", fantome.a, false));
                AddInstruction(new UnityScript.Lang.Array("Poser", fantome));
                while (fantome.brixtron == this && CheckIntentions(fantome)) yield return null;
                if (fantome.brixtron != this) ClearInstructions();
                else if (fantome.Placable(index)) fantome.SignalerUnSucces();
                else {
                    fantome.SignalerUnEchec();
                    fantome.groupe.SignalerUnEchec();
                }
                continue;
            }
            int cellule = PlusProche(groupe.mines.GetCases(), c => Architecte.GetVoxel(c).check && Abord(c, null) != 0);
            if (cellule != 0) {
                AddInstruction(new UnityScript.Lang.Array("Deplacement", Abord(cellule, null), false));
                AddInstruction(new UnityScript.Lang.Array("Creuser", null, cellule));
            }
            else if (groupe.zoneDeCoupe != null && Neo.GetBuildStrategy().PeutCouper()) {
                ChefDeCoupe zone = groupe.zoneDeCoupe;
                cellule = PlusProche(Architecte.arbresListe, c => Architecte.GetVoxel(c).arbre != 0 && Calcule.GetDistance(c, zone.Index()) <= zone.GetRayon());
                if (cellule != 0) AddInstruction(new UnityScript.Lang.Array("Couper", cellule));
            }
        }
    }

    CubeFantome ProchainFantome() {
        CubeFantome choisi = null;
        foreach (int id in groupe.cubeFantomes) {
            CubeFantome f = CubeFantome.liste[id];
            if (f.CheckProbleme() || !(f.CheckDisponible() || f.Check(this) >= 0 && f.CheckEstimation(this))
                || !f.CheckValide() || !f.CheckStable() || !f.CheckSupportFantome()
                || (f.anti ? chargement != 0 : (chargement & f.GetRessource()) == 0 && (chargement != 0 || Source(f.GetRessource()) == null)))
                continue;
            if (choisi == null || Calcule.IsPlusProche(index, f.a, choisi.a)) choisi = f;
        }
        return choisi;
    }

    /// <summary>The nearest container holding some of the materials besoin that a unit can stand by.</summary>
    ObjetDynamique Source(int besoin) {
        ObjetDynamique choisi = null;
        foreach (ObjetDynamique o in FindObjectsOfType(typeof(ObjetDynamique)))
            if (o is AvecContenant && o is AvecAcces && (((AvecContenant) o).GetContenant().contenu & besoin) != 0 && Abord(o.GetCases()[0], (AvecAcces) o) != 0
                && (choisi == null || Calcule.IsPlusProche(index, o.GetCases()[0], choisi.GetCases()[0])))
                choisi = o;
        return choisi;
    }

    /// <summary>The walkable cell beside cellule (not over it) nearest this unit, from which objet (when given) is reached; 0 for none.</summary>
    int Abord(int cellule, AvecAcces objet) {
        return PlusProche(Voxel.rubikIndexToScalaire.Select(d => cellule + d), c => Voxel.GetDistXZ(c, cellule) == 1 && Voxel.Placable(c, cellule)
            && Architecte.GetVoxel(c).Marchable() && (objet == null || objet.Accede(c)));
    }

    int PlusProche(IEnumerable<int> cases, Func<int, bool> retenue) {
        int choisie = 0;
        foreach (int c in cases)
            if (retenue(c) && (choisie == 0 || Calcule.IsPlusProche(index, c, choisie))) choisie = c;
        return choisie;
    }
}
