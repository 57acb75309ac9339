/*
 * A button handler that calls the iOS rating prompt and prints the returned bool into InfoText.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateTest : MonoBehaviour
{
    public Text InfoText;

    public void RateButtonClicked()
    {
        bool result = LorriTro.RateInsideAppiOS.DisplayReviewDialog();
        InfoText.text = "Result: " + result;
    }
}
