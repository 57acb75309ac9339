/*
 * Bridges to a native iOS function that opens the store rating prompt and passes its bool result
 * back unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

namespace LorriTro
{
    public class RateInsideAppiOS : MonoBehaviour
    {
        [DllImport("__Internal")]
        private static extern bool _DisplayReviewController();

        public static bool DisplayReviewDialog()
        {
            if (_DisplayReviewController())
            {
                return true;
            }

            return false;
        }
    }
}
