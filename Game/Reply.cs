/// <summary>A unit's answer to a question another unit (asker) puts to it (Brixtron.Dialogue).</summary>
public delegate string Reply(Brixtron asker);
