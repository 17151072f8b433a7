/*
 * Stores a ninja count and a line count, fixed at construction and read back through getters.
 */
using UnityEngine;

public class Level {
	
	int numberNinjas;
	int numberLines;
	
	public Level(int ninjas, int lines)
	{
		numberNinjas = ninjas;
		numberLines = lines;
	}
	
	public int getNinjas()
	{
		return numberNinjas;
	}
	
	public int getLines()
	{
		return numberLines;
	}
}
