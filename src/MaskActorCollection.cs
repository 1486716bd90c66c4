/*
 * Keeps an ordered list of MaskActor objects for index and reference access; it never adds actors
 * to a renderer or removes them from one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class MaskActorCollection
    {
        List<MaskActor> maskList;

        public MaskActorCollection()
        {
            maskList = new List<MaskActor>();
        }

        public void AddActor(MaskActor a)
        {
            maskList.Add(a);
        }

        /// <summary>
        /// Does nothing on an empty list.
        /// </summary>
        public void DeleteLastActor()
        {
            int number = maskList.Count();
            if (number != 0)
            {
                maskList.RemoveAt(number - 1);
            }
        }

        /// <summary>
        /// List.RemoveAt throws ArgumentOutOfRangeException for an index outside 0 to Count-1, and
        /// ElementAt in GetActorAt throws the same.
        /// </summary>
        public void DeleteAt(int i)
        {
            maskList.RemoveAt(i);
        }

        public void DeleteActor(MaskActor a)
        {
            maskList.Remove(a);
        }

        public int GetCount()
        {
            return maskList.Count;
        }

        public void Clear()
        {
            maskList.Clear();
        }

        public MaskActor GetActorAt(int i)
        {
            return maskList.ElementAt(i);
        }
    }
}
