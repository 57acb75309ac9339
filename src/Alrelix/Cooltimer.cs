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
            Cooltimer t = component.GetComponent<Cooltimer>();
            if (t == null)
            {
                t = component.gameObject.AddComponent<Cooltimer>();
            }
            t.cooltime = cooltime;
            t.onFinished = onFinished;
            return t;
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
