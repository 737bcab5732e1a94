/*
 * Builds the visual library that lists overlay packages by name. CreateVisualLibrary starts with
 * an empty package named "empty", then adds one package for each child of the overlay root's
 * Collections object that has a VisualCollection. Marketing builds swap the listed names for empty
 * packages of the same name. Library and Package are plain lists whose + operators append in place
 * and return the same instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Overlay;

internal class VisualFactory
{
    public class Library : IVisualLibrary
    {
        /// <summary>
        /// A linear search that returns the first package with a matching name; a miss trips the
        /// debug assert and returns null.
        /// </summary>
        public IVisualPackage this[string name]
        {
            get
            {
                IVisualPackage  pkg = m_list.Find(delegate(IVisualPackage v) { return v.GetName() == name; } );

                DORNEMEXDebug.Assert(pkg != null);
                return pkg;
            }
        }

        private List<IVisualPackage>	m_list;

        public Library()
        {
            m_list = new List<IVisualPackage>(32);
        }

        public static Library operator + (Library l, IVisualPackage p)
        {
            DORNEMEXDebug.Assert(l != null);
            if (p != null)
            {
                l.m_list.Add(p);
            }
            return l;
        }
    }

    public class Package : IVisualPackage
    {
        private string	m_name;
        private List<IVisual>	m_l;

        public Package(string name)
        {
            m_name = name;
            m_l = new List<IVisual>(8);
        }

        public bool IsEmpty() { return m_l.Count == 0;  }

        /// <summary>
        /// Null visuals are skipped. p itself is mutated, so p += v adds to the original object
        /// even when p came from a cast reference.
        /// </summary>
        public static 
            Package operator + (Package p, IVisual v)
        {
            DORNEMEXDebug.Assert(p != null);
            if (v != null)
            {
                p.m_l.Add(v);
            }
            return p;
        }

        string	IVisualPackage.GetName() { return m_name; }
        IEnumerable<IVisual>	IVisualPackage.GetVisuals() { return m_l; }
    }


    /// <summary>
    /// Searches direct children only and returns the first one with the given name, or null.
    /// </summary>
    private static 
        GameObject  get_child(GameObject g, string name)
    {
        Transform   prt = g.transform;

        for (int i = 0; i < prt.childCount; i++)
        {
            GameObject  c = prt.GetChild(i).gameObject;

            if (c.name == name)
            {
                return c;
            }
        }
        return null;
    }

    private static 
        void    add_package_from_object(Library dst, GameObject o)
    {
        IVisualPackage  p = o.GetComponent<VisualCollection>();
    
        if (p != null)
        {
            // In marketing builds, a collection whose name is in this list is replaced by a new
            // empty Package of the same name. Lookups by that name still succeed but yield no
            // visuals, and other collections are added unchanged.
            if (DORNEMEX.Policy.IsMarketingBuild())
            {
                string[]    visuals_for_marketing_load = {
                    OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_RACE),
                    OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_QUALIFY),
                    OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_PRACTICE),
                    OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_RACE),
                    OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_QUALIFY),
                    OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_PRACTICE),
                    "Replay",
                    "CurrentLapPanel",
                    "LandingMenu",
                };
                if (System.Array.IndexOf(visuals_for_marketing_load, o.name) >= 0)
                {
                    p = new Package(o.name);
                }
            }

            dst += p;
        }
    }

    private static 
        void    add_packages_from_scene(Library dst)
    {
        GameObject  root = OverlayHelper.FindOverlayObject();

        DORNEMEXDebug.Assert(root != null);
        // Packages come only from direct children of the Collections child, in child order.
        root = get_child(root, "Collections");
        for (int i = 0; i < root.transform.childCount; i++)
        {
            add_package_from_object(dst, root.transform.GetChild(i).gameObject);
        }
    }

    public static IVisualLibrary    CreateEmptyLibrary()
    {
        return new Library();
    }

    public static IVisualLibrary    CreateVisualLibrary()
    {
        Library     l = new Library();

        l += new Package("empty");
        add_packages_from_scene(l);
        return l;
    }
}
