// Stand-in for the SLua Lua-binding library: its timer, ticked by frame time.
using System;
using System.Collections.Generic;

namespace SLua
{
    /// <summary>
    /// Timers in milliseconds: the callback first runs after the delay, then every cycle while it
    /// returns true. tick(deltaTime) is called once a frame (CLuaManager.OnUpdate).
    /// </summary>
    public class LuaTimer
    {
        private class Timer
        {
            public int id;
            public float left;
            public int cycle;
            public Func<int, bool> cb;
            public bool dead;
        }

        private static List<Timer> m_timers = new List<Timer>();
        private static int m_nextId;

        /// <summary>Returns the timer's id (never 0); the callback gets that id.</summary>
        public static int add(IntPtr l, int delay, int cycle, Func<int, bool> cb)
        {
            Timer t = new Timer { id = ++m_nextId, left = delay, cycle = cycle, cb = cb };
            m_timers.Add(t);
            return t.id;
        }

        public static void del(int id)
        {
            Timer t = m_timers.Find(x => x.id == id);
            if (t != null)
            {
                t.dead = true;
                m_timers.Remove(t);
            }
        }

        /// <summary>Advances the timers by deltaTime seconds, catching up on missed cycles.</summary>
        public static void tick(float deltaTime)
        {
            foreach (Timer t in m_timers.ToArray())
            {
                t.left -= deltaTime * 1000f;
                while (!t.dead && t.left <= 0f)
                {
                    if (!t.cb(t.id))
                    {
                        del(t.id);
                    }
                    else if (t.cycle <= 0)
                    {
                        t.left = 0f;
                        break;
                    }
                    else
                    {
                        t.left += t.cycle;
                    }
                }
            }
        }

        /// <summary>A new Lua state drops the old state's timers.</summary>
        internal static void reset()
        {
            m_timers.Clear();
        }
    }
}
