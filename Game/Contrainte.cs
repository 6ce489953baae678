/// <summary>A condition a unit must meet (Brixtron.EnnemiLePlusProche).</summary>
public delegate bool Contrainte(Brixtron brixtron);
