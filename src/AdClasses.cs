/*
 * Declares a four-field uint struct, a parameterless callback delegate and an ad-service
 * interface.
 */
using UnityEngine;

internal struct ABCDStruct	{
	public uint A, B, C, D;
}

public delegate void OnEndCallback();
	
public interface IAdService
{
	void OnEnable();
	void OnDisable();
	void ShowInterstitial();
	void ShowVideo();
	bool IsAdVisible();
}
