/*
 * Runs a one-shot countdown on a GameObject. Set reuses or adds the Cooltimer there and overwrites
 * its time and callback, so a second Set replaces a pending one. Update counts down each frame,
 * then invokes the callback and removes only this component.
 */
using UnityEngine;
using System;

namespace Alrelix
{
    public class Cooltimer : MonoBehaviour
    {

        public float cooltime;
        public Action onFinished;

        public static Cooltimer Set(Component component, float cooltime, Action onFinished)
        {
            Cooltimer timer = component.GetComponent<Cooltimer>();
            if (timer == null)
            {
                timer = component.gameObject.AddComponent<Cooltimer>();
            }
            timer.cooltime = cooltime;
            timer.onFinished = onFinished;
            return timer;
        }
        // Update is called once per frame
        private void Update()
        {
            cooltime = Mathf.Max(0, cooltime - Time.smoothDeltaTime);
            if (cooltime <= 0)
            {
                if (onFinished != null) onFinished();
                Destroy(this);
            }
        }
    }
}
