/*
 * Collects release actions through AddRelease and runs them all, in the order they were added,
 * when Dispose is called.
 */
using System;
using System.Collections.Generic;

namespace lorrevia.com.Bridge.Common
{
    public class DisposeBase : IDisposable
    {
        List<Action> m_Releases = new List<Action>();

        public void AddRelease(Action inRelease)
        {
            m_Releases.Add(inRelease);
        }

        public void Dispose()
        {
            // Taking a snapshot and clearing the list before running the actions means a second
            // Dispose runs nothing. An action added while disposing waits for the next Dispose.
            Action[] xReleases = m_Releases.ToArray();
            m_Releases.Clear();
            foreach (Action xRelease in xReleases)
            {
                xRelease();
            }
            GC.SuppressFinalize(this);
        }
    }
}
