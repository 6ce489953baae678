/// <summary>
/// Something a unit passes through when its route crosses it (a door, a ladder).
/// </summary>
public interface Passage
{
	/// <summary>0: walked through in Delais() seconds; 1: a ladder (an Echelle).</summary>
	int Deplacement();
	string Anim();
	float Delais();
	void Engager(Brixtron b);
}
