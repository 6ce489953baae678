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
        string str = string.Empty;
        if (Voxel.GetX(destination) > Voxel.GetX(index)){
            str = "climbDroite";
        }
        else if (Voxel.GetX(destination) < Voxel.GetX(index)){
            str = "climbGauche";
        }
        else if (Voxel.GetZ(destination) > Voxel.GetZ(index)){
            str = "climbDevant";
        }
        else if (Voxel.GetZ(destination) < Voxel.GetZ(index)){
            str = "climbArriere";
        }
        ((Animation) GetComponent(typeof (Animation)))[str].blendMode = AnimationBlendMode.Additive;
        ((Animation) GetComponent(typeof (Animation))).Play(str);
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
        var positionTemp = ((Transform) GetComponent(typeof (Transform))).position;
        brixtron.animation.Play("drop");
        string str = string.Empty;
        if (Voxel.GetX(destination) > Voxel.GetX(index)){
            str = "dropDroite";
        }
        else if (Voxel.GetX(destination) < Voxel.GetX(index)){
            str = "dropGauche";
        }
        else if (Voxel.GetZ(destination) > Voxel.GetZ(index)){
            str = "dropDevant";
        }
        else if (Voxel.GetZ(destination) < Voxel.GetZ(index)){
            str = "dropArriere";
        }
        ((Animation) GetComponent(typeof (Animation)))[str].blendMode = AnimationBlendMode.Additive;
        ((Animation) GetComponent(typeof (Animation))).Play(str);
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
        string str = null;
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
                    str = string.Empty;
                    if (Voxel.GetX(echelle.Sortie) > Voxel.GetX(echelle.Entree))
                        str = "dropDroite";
                    else if (Voxel.GetX(echelle.Sortie) < Voxel.GetX(echelle.Entree))
                        str = "dropGauche";
                    else if (Voxel.GetZ(echelle.Sortie) > Voxel.GetZ(echelle.Entree))
                        str = "dropDevant";
                    else if (Voxel.GetZ(echelle.Sortie) < Voxel.GetZ(echelle.Entree))
                        str = "dropArriere";

                    ((Animation) GetComponent(typeof (Animation)))[str].blendMode = AnimationBlendMode.Additive;
                    ((Animation) GetComponent(typeof (Animation))).Play(str);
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
                    str = string.Empty;
                    if (Voxel.GetX(destination) > Voxel.GetX(index))
                        str = "climbDroite";
                    else if (Voxel.GetX(destination) < Voxel.GetX(index))
                        str = "climbGauche";
                    else if (Voxel.GetZ(destination) > Voxel.GetZ(index))
                        str = "climbDevant";
                    else if (Voxel.GetZ(destination) < Voxel.GetZ(index))
                        str = "climbArriere";

                    ((Animation) GetComponent(typeof (Animation)))[str].blendMode = AnimationBlendMode.Additive;
                    ((Animation) GetComponent(typeof (Animation))).Play(str);
                    brixtron.animation.CrossFade("climb");
                    delais = Time.time + 1.333333f;
                    while (delais > Time.time) {
                        ((Transform) GetComponent(typeof (Transform))).position = Voxel.GetVecteur(echelle.Index()) - Vector3.up / 2f;
                        yield return new WaitForSeconds(0);
                    }
                    ((Animation) GetComponent(typeof (Animation))).Stop(str);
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
        int k;
        // A destination in the same column, as on a ladder, needs no turn.
        if (Voxel.GetXZ(destination) == Voxel.GetXZ(index)) k = 1;
        else {
            vecteur = transform.InverseTransformPoint(Voxel.GetVecteur(destination));
            Vector3 angles = transform.eulerAngles;
            // The turn is at most 20 degrees per call, scaled by the clamped local x offset.
            angles.y = transform.eulerAngles.y + Mathf.Clamp(vecteur.x, -1, 1) * 20;
            transform.eulerAngles = angles;
            // calcul un peu limité car je calcul seulement l'angle dans l'axe I sans vectorielle
            if (vecteur.z < 0 && Mathf.Round(vecteur.x) == 0) {
                bool b = false;
                for (i = 0; i < navigateur.parcours.Length; i++) {
                    if (navigateur.parcours[i] != 0 && Voxel.GetX(navigateur.parcours[i]) != Voxel.GetX(index) && Voxel.GetZ(navigateur.parcours[i]) != Voxel.GetZ(index)) {
                        vecteur = transform.InverseTransformPoint(Voxel.GetVecteur(navigateur.parcours[i]));
                        angles = transform.eulerAngles;
                        angles.y = transform.eulerAngles.y + vecteur.x * 40;
                        transform.eulerAngles = angles;
                        b = true;
                        break;
                    }
                }
                if (!b || navigateur.Check() == 0 || Voxel.GetX(navigateur.parcours[i]) == Voxel.GetX(index) || Voxel.GetZ(navigateur.parcours[i]) == Voxel.GetZ(index)) {
                    angles = transform.eulerAngles;
                    angles.y = transform.eulerAngles.y + (UnityEngine.Random.value <= 0.5f ? -20 : 20);
                    transform.eulerAngles = angles;
                }
            }
            // vecteur was measured before this call's turn, and may point at a path cell instead
            // of the destination. So true means the point was within half a unit of straight ahead
            // when the call began.
            k = vecteur.z >= 0 && Mathf.Round(vecteur.x) == 0 ? 1 : 0;
        }
        return k != 0;
    }

    public virtual bool Rotation2(int destination) {
        return Rotation2(Voxel.GetVecteur(destination));
    }

    public virtual bool Rotation2(Vector3 destination) {
        return Rotation2(destination, 1);
    }

    public virtual bool Rotation2(Vector3 destination, float vitesse) {
        int k;
        if (destination.x == Voxel.GetX(index) && destination.z == Voxel.GetZ(index)) k = 1;
        else {
            var pos = destination - transform.position;
            float angle = default(float);
            angle = Vector2.Angle(new Vector2(transform.forward.x, transform.forward.z), new Vector2(pos.x, pos.z));
            // Within 1 degree the unit counts as facing and stops turning.
            if (angle >= 1) {
                pos = transform.InverseTransformPoint(destination);
                Vector3 angles = transform.eulerAngles;
                // The turn is at most 12 * vitesse degrees per call and never overshoots the
                // remaining angle. With vitesse 1 and 30 degrees left, it takes three calls: 12,
                // 12, then 6.
                angles.y = transform.eulerAngles.y + Mathf.Min(12 * vitesse, angle) * (pos.x <= 0 ? -1 : 1);
                transform.eulerAngles = angles;
                k = 0;
            }
            else k = 1;
        }
        return k != 0;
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

                while (RuntimeServices.ToBool(CheckPortee(cible)) && !Rotation(cible.index))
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
                    // The partner's ready flag is cleared before asking, so its answer to "À qui
                    // l'honneur?" is not decided by a stale flag.
                    cible.concept.Remove("Je suis prêt");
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
                }
            }
            else {
                while (CheckSyncroPortee(cible) && !Rotation(cible.index)) yield return new WaitForFixedUpdate();

                if (!RuntimeServices.ToBool(CheckPortee(cible))) yield break;
                // The client signals readiness and then waits for it to be cleared, or for the
                // pair to leave synced range. Meanwhile the arbiter fills in both units' "action
                // de combat".
                concept["Je suis prêt"] = true;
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
        return CheckSyncro((Brixtron) autre) && RuntimeServices.ToBool(CheckPortee((Brixtron) autre));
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
        Brixtron E = EstSyncro();
        // True when the unit is free or already paired with autre.
        return E == null || E == autre;
    }

    public virtual Brixtron EnnemiLePlusProche(int distance) {
        Brixtron proche = null;
        foreach (Brixtron x in liste) {
            if (RuntimeServices.ToBool(CibleValide(x))) {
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
            if (RuntimeServices.ToBool(CibleValide(x))) {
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
