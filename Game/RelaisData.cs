/*
 * Holds static state shared across the game: a Hashtable of values, a set of pending messages for
 * numbered recipients, sets of GameObjects for three sound channels, and four volume levels that
 * start at 80. A message takes its payload by moving chosen keys out of the shared table. Terminer
 * empties everything and puts the main camera back into each sound set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class RelaisData : MonoBehaviour
{
	public static Hashtable data = new Hashtable();
	/// <summary>
	/// Message does not override equality, so each AddMessage call adds a new entry, even when an
	/// identical message is already queued.
	/// </summary>
	public static HashSet<Message> messages = new HashSet<Message>();

	public static HashSet<GameObject> listeSonSFX = new HashSet<GameObject>();
	public static HashSet<GameObject> listeSonUI = new HashSet<GameObject>();
	public static HashSet<GameObject> listeSonMusic = new HashSet<GameObject>();

	public static float volumeUI = 80;
	public static float volumeSon = 80;
	public static float volumeMusique = 80;
	public static float volumeAmbiance = 80;

	void Start()
	{

	}

	public class Message
	{
		public int destinataire;
		public string message;
		public Hashtable data;

		public Message(int destinataire, string message, Hashtable data)
		{
			this.destinataire = destinataire;
			this.message = message;
			this.data = data;
		}
	}

	public static void AddMessage(int destinataire, string message, Hashtable data)
	{
		messages.Add(new Message(destinataire, message, data));
	}

	public static void AddMessage(int destinataire, string message)
	{
		Hashtable tmp = new Hashtable();
		// Only these keys move into the message. Each key found is removed from data, so the next
		// message does not pick it up again. Keys missing from data are skipped.
		string[] tab = { "Msg_Nom", "Msg_Emetteur", "Msg_Surface", "Msg_Switch_Group", "Msg_Switch_Data" };
		foreach (string key in tab)
		{
			if (data.ContainsKey(key))
			{
				tmp.Add(key, data[key]);
				data.Remove(key);
			}
		}
		messages.Add(new Message(destinataire, message, tmp));
	}

	public static void Terminer()
	{
		data.Clear();
		messages.Clear();

		listeSonSFX.Clear();
		listeSonUI.Clear();
		listeSonMusic.Clear();

		// Unity treats a missing or destroyed main camera as false, so the sound sets then stay
		// empty.
		if (Camera.main)
		{
			listeSonSFX.Add(Camera.main.gameObject);
			listeSonUI.Add(Camera.main.gameObject);
			listeSonMusic.Add(Camera.main.gameObject);
		}
	}
}
