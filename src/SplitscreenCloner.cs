/*
 * Builds one cloned visual library per splitscreen viewport from the packages the caller names.
 * For each viewport, clone_packages clones the top-level visuals of every package, meaning those
 * with no IVisual ancestor, and tags each clone's hierarchy with the viewport index. Nested
 * visuals are queued instead; once all packages are cloned, each one is found inside its
 * ancestor's clone by replaying a path of sibling indices, then added to the cloned package of the
 * same name. The clone map lasts for one viewport pass, so a visual listed by two packages is
 * cloned once per viewport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplitscreenCloner
{
    /// <summary>
    /// Pairs a nested visual with the source package that listed it, so its clone can later be
    /// filed under that package's name.
    /// </summary>
    private struct missing_child_info
    {
        public Overlay.IVisual    v;
        public Overlay.IVisualPackage pkg;

        public missing_child_info(Overlay.IVisual v, Overlay.IVisualPackage pkg)
        {
            this.v = v;
            this.pkg = pkg;
        }
    }

    /// <summary>
    /// Calls SetViewportIndex on g itself and then, depth first, on every descendant with a
    /// component implementing IVisualRequiringViewport.
    /// </summary>
    private static void find_all_visuals_requiring_viewport_and_mark(GameObject g, int viewport_idx)
    {
        IVisualRequiringViewport   visual = g.GetComponent<IVisualRequiringViewport>();

        if (visual != null)
        {
            visual.SetViewportIndex(viewport_idx);
        }
        for (int i = 0; i < g.transform.childCount; i++)
        {
            find_all_visuals_requiring_viewport_and_mark(
                g.transform.GetChild(i).gameObject,
                viewport_idx
            );
        }
    }

    private static void mark_visual_for_viewport(Overlay.IVisual v, int viewport_idx)
    {
        MonoBehaviour mb = (MonoBehaviour)v;
        find_all_visuals_requiring_viewport_and_mark(mb.gameObject, viewport_idx);
    }

    /// <summary>
    /// Returns the nearest ancestor that carries an IVisual, or null when there is none; a non-null
    /// result marks v as nested.
    /// </summary>
    private static Overlay.IVisual  get_visual_parent(Overlay.IVisual v)
    {
        MonoBehaviour   mb = (MonoBehaviour)v;
        Transform       p = mb.transform.parent;

        while (p != null)
        {
            Overlay.IVisual   candidate = p.gameObject.GetComponent<Overlay.IVisual>();

            if (candidate != null)
            {
                return candidate;
            }
            p = p.parent;
        }
        return null;
    }

    /// <summary>
    /// Walks from v up to the scene root, appending each transform's sibling index, and records the
    /// route length each time it passes an IVisual ancestor. At the root the route is cut back to
    /// the last recorded length, which leaves only the indices below the topmost IVisual ancestor,
    /// child first. Example: v at index 2, under a plain node at index 1, under visual B, gives
    /// route [2, 1] and returns B. When no ancestor is a visual, it returns null and an empty
    /// route.
    /// </summary>
    private static Overlay.IVisual  get_topmost_visual_parent(
        List<int> route,
        Overlay.IVisual v
    )
    {
        MonoBehaviour   mb = (MonoBehaviour)v;
        Transform       t = mb.transform;
        int             parent_idx = 0;
        Overlay.IVisual parent = null;

        for (;;)
        {
            route.Add(t.GetSiblingIndex());
            t = t.parent;

            if (t == null)
            {
                route.RemoveRange(parent_idx, route.Count - parent_idx);
                return parent;
            }

            Overlay.IVisual     candidate = t.gameObject.GetComponent<Overlay.IVisual>();

            if (candidate != null)
            {
                parent_idx = route.Count;
                parent = candidate;
            }
        }
    }

    private static Overlay.IVisualLibrary clone_packages(
        Overlay.IVisualLibrary src_vl,
        IEnumerator<string>   packages_to_clone,
        int viewport_idx,
        int viewport_cnt
    )
    {
        VisualFactory.Library   l = new VisualFactory.Library();
        List<missing_child_info>
                                missing_children_info =
            new List<missing_child_info>();
        Dictionary<Overlay.IVisual, Overlay.IVisual>
                                visual_cloner = new Dictionary<Overlay.IVisual, Overlay.IVisual>();

        while (packages_to_clone.MoveNext())
        {
            string  package_name = packages_to_clone.Current;
            Overlay.IVisualPackage
                    src_pkg = src_vl[package_name];
            VisualFactory.Package
                    p = new VisualFactory.Package(package_name);

            foreach (Overlay.IVisual v in src_pkg.GetVisuals())
            {
                Overlay.IVisual vp = get_visual_parent(v);

                if (vp != null)
                {
                    // NOTE: some visuals are parented to other visuals
                    //       that use a different package to fulfill their needs,
                    //       so we queue missing children until the topmost
                    //       parent has been cloned.
                    missing_children_info.Add(
                        new missing_child_info(v, src_pkg)
                    );
                    continue;
                }
                if (!visual_cloner.ContainsKey(v))
                {
                    visual_cloner[v] = v.CloneForSplitscreen(
                        viewport_idx,
                        viewport_cnt
                    );
                    mark_visual_for_viewport(visual_cloner[v], viewport_idx);
                }
                p += visual_cloner[v];
            }
            l += p;
        }
        List<int>   route = new List<int>();
        for (int i = 0; i < missing_children_info.Count; i++)
        {
            route.Clear();
            missing_child_info  info = missing_children_info[i];
            Overlay.IVisual     orig_parent = get_topmost_visual_parent(
                route,
                info.v
            );

            // The topmost ancestor must have been cloned in this pass as a top-level visual of a
            // requested package; otherwise the dictionary lookup throws KeyNotFoundException.
            Overlay.IVisual     new_parent = visual_cloner[orig_parent];
            MonoBehaviour       p_mb = (MonoBehaviour)new_parent;
            Transform           t = p_mb.transform;

            // The route is stored child first, so it is replayed from its end: with [2, 1] this
            // takes child 1 of the clone and then that node's child 2. This relies on the clone
            // having the same hierarchy as the original.
            for (int j = route.Count - 1; j >= 0; j--)
            {
                t = t.GetChild(route[j]);
            }

            Overlay.IVisual     new_child = t.gameObject.GetComponent<Overlay.IVisual>();
            VisualFactory.Package
                                pkg = (VisualFactory.Package)l[info.pkg.GetName()];

            // add the new child to the newly cloned package that it came from
            // since some packages have some visuals that are nested
            pkg += new_child;
        }
        return l;
    }

    public class LibraryPair
    {
        public    Overlay.IVisualLibrary   vl;
        public    OverlayFactory.Library   ol;

        public LibraryPair()
        {
        }
    }
    /// <summary>
    /// Returns viewport_cnt pairs, or none when viewport_cnt is 0. Each pass gets a fresh
    /// enumerator because clone_packages consumes the one it is given, and each pair gets a new
    /// empty overlay library.
    /// </summary>
    public static List<LibraryPair> MakeClonedLibrary(
        Overlay.IVisualLibrary src_vl,
        IEnumerable<string> packages_to_clone,
        int viewport_cnt
    )
    {
        List<LibraryPair>   ret = new List<LibraryPair>();
        for (int i = 0; i < viewport_cnt; i++)
        {
            LibraryPair   cur = new LibraryPair();
            cur.ol = new OverlayFactory.Library();
            cur.vl = clone_packages(src_vl, packages_to_clone.GetEnumerator(), i, viewport_cnt);
            ret.Add(cur);
        }
        return ret;
    }
}
