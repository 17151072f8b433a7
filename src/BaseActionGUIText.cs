using UnityEngine;

public abstract class BaseActionGUIText : MonoBehaviour
{	
	GUIText text;
	Color baseColor;
	public Color clickColor = Color.green;
	
	//implement to perform an action
	public abstract void onClick();

	//The color to use for the flash on click
	// Use this for initialization
	void Start () 
	{
		text = guiText;
		// The colour captured here is restored on mouse up after each click flash.
		baseColor = text.color;
	}
	
	void OnMouseDown()
	{
		text.color = clickColor;
		onClick();
	}
	
	void OnMouseUp()
	{
		text.color = baseColor;
	}
	
	public GUIText getText()
	{
		return text;
	}
}
