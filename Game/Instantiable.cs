/*
 * Declares filling an existing object from JSON text or a Hashtable.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;

public interface Instantiable<T>
{
	void PopulateObject(string json);
	void PopulateObject(Hashtable ht);
}
