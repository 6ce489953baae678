/*
 * Delivers named triggers through reflection to every MonoBehaviour on a GameObject. SendTrigger
 * packs the trigger, the sender, Time.time and optional data into a TriggerInfo. ProcessTrigger
 * then runs, on each component, whichever public hooks it has: OnTriggerPreprocess; then
 * OnTriggerStart, the method named after the trigger (or OnAny in its place) and OnTriggerEnd;
 * then OnTriggerPostprocess. Each hook receives the TriggerInfo as its only argument.
 */
using UnityEngine;

namespace Solmerex.Trigger
{
    public static class Trigger_MonoBehaviourExtender
    {
        /// <summary>
        /// One argument array is shared by all calls. A hook that sends another trigger overwrites
        /// args[0], so it is set again before each Invoke.
        /// </summary>
        static object[] args = new object[1];
        static object[] noArgs = new object[0];

        public static void ProcessTrigger(MonoBehaviour m, TriggerInfo t)
        {
            System.Type type = m.GetType();
            System.Reflection.MethodInfo M;

            // preprocess
            args[0] = t; M = type.GetMethod("OnTriggerPreprocess");
            if (M != null) M.Invoke(m, args);

            // trigger
            System.Reflection.MethodInfo E = type.GetMethod(t.trigger.ToString());
            System.Reflection.MethodInfo O = null;
            // OnTriggerStart and OnTriggerEnd run only when the component has the trigger's own
            // method or OnAny. The preprocess and postprocess hooks run either way.
            if (E == null) O = type.GetMethod("OnAny");
            if (E != null || O != null)
            {
                // trigger start
                args[0] = t; M = type.GetMethod("OnTriggerStart");
                if (M != null) M.Invoke(m, args);

                // trigger main
                args[0] = t;
                if (E != null) E.Invoke(m, args);
                else O.Invoke(m, args);

                // trigger end
                args[0] = t; M = type.GetMethod("OnTriggerEnd");
                if (M != null) M.Invoke(m, args);
            }

            // postprocess
            args[0] = t; M = type.GetMethod("OnTriggerPostprocess");
            if (M != null) M.Invoke(m, args);
        }

        public static void SendTrigger(this GameObject g, Trigger t)
        {
            // The GameObject overloads send through its transform, so the TriggerInfo's sender is
            // that Transform.
            g.transform.SendTrigger(g, t, null);
        }

        public static void SendTrigger(this GameObject g, Trigger t, object data)
        {
            g.transform.SendTrigger(g, t, data);
        }

        public static void SendTrigger(this GameObject g, GameObject gameObject, Trigger t)
        {
            g.transform.SendTrigger(gameObject, t, null);
        }

        public static void SendTrigger(this GameObject g, GameObject gameObject, Trigger t, object data)
        {
            g.transform.SendTrigger(gameObject, t, data);
        }

        public static void SendTrigger(this Component m, Trigger t)
        {
            SendTrigger(m, m.gameObject, t, null);
        }

        public static void SendTrigger(this Component m, Trigger t, object data)
        {
            SendTrigger(m, m.gameObject, t, data);
        }

        public static void SendTrigger(this Component m, GameObject gameObject, Trigger t)
        {
            SendTrigger(m, gameObject, t, null);
        }

        public static void SendTrigger(this Component m, GameObject gameObject, Trigger t, object data)
        {
            TriggerInfo tt = new TriggerInfo();
            tt.trigger = t;
            tt.sender = m;
            tt.timestamp = Time.time;
            tt.data = data;

            // Every MonoBehaviour on the target receives the same TriggerInfo. This includes the
            // sender itself when it sits on that object.
            Component[] cc = gameObject.GetComponents<MonoBehaviour>();
            foreach(MonoBehaviour c in cc)
            {
                ProcessTrigger(c, tt);
            }
        }
    }
}
