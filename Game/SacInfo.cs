/*
 * Pairs a bag with a Brixtron. Distribut returns the Brixtron's bag at once and leaves emptying
 * the paired bag into it, and refreshing its load mesh, to a zero-delay Neo.Relais; with no
 * Brixtron it returns null.
 */
using UnityEngine;

public class SacInfo {

	public Contenant sac;
	public Brixtron brixtron;

	static public Contenant Distribut(SacInfo sac){
		Donnees.Log("C'est la distribution!");
		if (sac.brixtron){
			Neo.Relais(delegate { 
				sac.sac.Transvider(sac.brixtron.sac);
				sac.brixtron.chargement = sac.brixtron.sac.contenu;
				sac.brixtron.SetMeshChargement(sac.brixtron.chargement);
			                  		}, 0);
			return sac.brixtron.sac;
		} else return null;
	}
	public SacInfo(Contenant sac, Brixtron brixtron){
		this.sac = sac;
		this.brixtron = brixtron;
	}
}
