/*
 * Real-time animated menu background that also shows the continue balance between configurable
 * prefix and suffix text.
 */
using UnityEngine;

public class ContinueStore_BG : AnimatedElement_BG {
    public UILabel continueLabel;
    public string preLabelText = string.Empty;
    public string postLabelText = string.Empty;
    
    public override void UpdateDisplay()
    {
        if (continueLabel != null)
        {
            int numContinues = Soomla.Store.StoreInventory.GetItemBalance(StoreService.CONTINUE_ID);
            // Example: prefix "You have ", balance 3 and suffix " left" give "You have 3 left".
            continueLabel.text = preLabelText + numContinues + postLabelText;
        }
    }
}
