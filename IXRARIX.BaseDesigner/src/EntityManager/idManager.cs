/*
 * Hands out sequential IDs from a counter that threads can share, starting one above a positive
 * seed, or at 1 otherwise.
 */
using System;
using System.Threading;

namespace IXRARIX.BaseDesigner.EntityManager
{
    public class IDManager
    {
        private int seedID = 0;

        public IDManager(int seed)
        {
            if (seed > 0)
            {
                seedID = seed;
            }
        }

        public int Seed
        {
            get { return seedID; }
        }

        public int GetNewID()
        {
            int id = Interlocked.Increment(ref seedID); 
            // Increment wraps past int.MaxValue to a negative value, which this check turns into
            // an exception.
            if (id <= 0)
            {
                throw new Exception("Out of IDs, max positive integer value reached.");
            }
            return id;
        }
    }
}
