/// <summary>A call with no argument, handed to Neo.Relais.</summary>
public delegate void SimpleEvent();
