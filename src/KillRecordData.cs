/*
 * Stores one kill as four strings that create fills and logs. readableKill and readableKillTime
 * build a sentence from them, with or without the time.
 */
using UnityEngine;

public class KillRecordData {

	private string killer;
	private string killed;
	private string method;
	private string timeOfKill; // Time when kill happened
	// Use this for init
	public KillRecordData () {
		
	}

	public void create(string Nkiller, string Nkilled, string Nmethod, string NtimeOfKill )
	{
		killer = Nkiller;
		killed = Nkilled;
		method = Nmethod;
		timeOfKill = NtimeOfKill;
		Debug.Log(readableKillTime());
	}

	public string readableKill()
	{
		return killer + " killed " + killed + " with " + method;
	}
	public string readableKillTime()
	{
		return killer + " killed " + killed + " with " + method + " at " + timeOfKill;
	}
	
}
