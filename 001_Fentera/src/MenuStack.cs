using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of MenuManager's stacks. Only the top menu is shown: pushing hides the menu underneath and
/// popping shows it again. Menus made at run time (clones) are destroyed once popped and hidden.
/// </summary>
public class MenuStack
{
    private readonly List<Menu> m_stack = new List<Menu>();

    /// <summary>
    /// Popped menus whose hide is still running.
    /// </summary>
    private readonly List<Menu> m_hiding = new List<Menu>();

    /// <summary>
    /// The menus on this stack, bottom first.
    /// </summary>
    public List<Menu> Stack
    {
        get { return m_stack; }
    }

    /// <summary>
    /// True while a menu on the stack, or one just popped from it, is still transitioning.
    /// </summary>
    public bool IsTransitioning
    {
        get
        {
            if (m_hiding.Count > 0)
            {
                return true;
            }

            for (int i = 0; i < m_stack.Count; ++i)
            {
                if (m_stack[i] != null && m_stack[i].IsTransitioning)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public Menu CurrentMenu()
    {
        return m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null;
    }

    internal bool Contains(Menu a_menu)
    {
        return m_stack.Contains(a_menu);
    }

    /// <summary>
    /// Pushes and shows a_menu. A menu already on the stack is accepted as it is. The push is
    /// refused while the menu is still hiding from an earlier pop.
    /// </summary>
    internal bool Push(Menu a_menu)
    {
        if (m_stack.Contains(a_menu))
        {
            return true;
        }

        if (m_hiding.Contains(a_menu))
        {
            return false;
        }

        Menu top = CurrentMenu();
        bool hideTop = top != null && top.IsShowing;

        // Every change is settled before the first listener runs, so a listener that pushes or
        // pops in turn sees the final stack.
        m_stack.Add(a_menu);
        a_menu.Prepare(true);
        if (hideTop)
        {
            top.Prepare(false);
            top.Run(false);
        }
        a_menu.Run(true);
        return true;
    }

    /// <summary>
    /// Pops and hides the top menu and shows the one underneath. An empty stack has nothing to pop
    /// and accepts; a top menu still showing refuses.
    /// </summary>
    internal bool Pop()
    {
        Menu top = CurrentMenu();
        if (top == null)
        {
            return true;
        }

        if (top.IsTransitioning && top.IsShowing)
        {
            return false;
        }

        m_stack.RemoveAt(m_stack.Count - 1);
        Menu next = CurrentMenu();
        bool showNext = next != null && !next.IsShowing;

        bool hideTop = PreparePopped(top);
        if (showNext)
        {
            next.Prepare(true);
        }
        if (hideTop)
        {
            top.Run(false);
        }
        if (showNext)
        {
            next.Run(true);
        }

        return true;
    }

    /// <summary>
    /// Pops and hides every menu. Refused while any menu on the stack is still showing.
    /// </summary>
    internal bool PopAll()
    {
        for (int i = 0; i < m_stack.Count; ++i)
        {
            Menu menu = m_stack[i];
            if (menu != null && menu.IsTransitioning && menu.IsShowing)
            {
                return false;
            }
        }

        List<Menu> popped = new List<Menu>();
        List<bool> hide = new List<bool>();
        while (m_stack.Count > 0)
        {
            Menu menu = m_stack[m_stack.Count - 1];
            m_stack.RemoveAt(m_stack.Count - 1);
            popped.Add(menu);
            hide.Add(PreparePopped(menu));
        }

        for (int i = 0; i < popped.Count; ++i)
        {
            if (hide[i])
            {
                popped[i].Run(false);
            }
        }

        return true;
    }

    /// <summary>
    /// Replaces the top menu with a_menu in one step, so the menu underneath is not shown in
    /// between.
    /// </summary>
    internal bool PopAndPush(Menu a_menu)
    {
        Menu top = CurrentMenu();
        if (top == a_menu)
        {
            return true;
        }

        if (top != null && top.IsTransitioning && top.IsShowing)
        {
            return false;
        }

        if (m_hiding.Contains(a_menu))
        {
            return false;
        }

        bool hideTop = false;
        if (top != null)
        {
            m_stack.RemoveAt(m_stack.Count - 1);
            hideTop = PreparePopped(top);
        }

        m_stack.Remove(a_menu);
        Menu under = CurrentMenu();
        bool hideUnder = under != null && under.IsShowing;

        m_stack.Add(a_menu);
        a_menu.Prepare(true);
        if (hideUnder)
        {
            under.Prepare(false);
        }

        if (hideTop)
        {
            top.Run(false);
        }
        if (hideUnder)
        {
            under.Run(false);
        }
        a_menu.Run(true);
        return true;
    }

    /// <summary>
    /// Drops every menu at once, without waiting for transitions.
    /// </summary>
    internal void Clear()
    {
        while (m_stack.Count > 0)
        {
            Menu menu = m_stack[m_stack.Count - 1];
            m_stack.RemoveAt(m_stack.Count - 1);
            if (menu != null && menu.IsShowing)
            {
                menu.Hide();
            }
            Release(menu);
        }

        for (int i = 0; i < m_hiding.Count; ++i)
        {
            Release(m_hiding[i]);
        }
        m_hiding.Clear();
    }

    /// <summary>
    /// Advances the transitions of the menus on the stack and of those hiding after a pop.
    /// </summary>
    internal void Update()
    {
        for (int i = 0; i < m_stack.Count; ++i)
        {
            if (m_stack[i] != null)
            {
                m_stack[i].UpdateTransition();
            }
        }

        for (int i = m_hiding.Count - 1; i >= 0; --i)
        {
            Menu menu = m_hiding[i];
            if (menu == null)
            {
                m_hiding.RemoveAt(i);
                continue;
            }

            menu.UpdateTransition();
            if (!menu.IsTransitioning)
            {
                m_hiding.RemoveAt(i);
                Release(menu);
            }
        }
    }

    /// <summary>
    /// Marks a popped menu as hiding and keeps it until the hide has run; a menu already hidden is
    /// released at once.
    /// </summary>
    /// <returns>True when the hide still has to be run.</returns>
    private bool PreparePopped(Menu a_menu)
    {
        if (a_menu == null)
        {
            return false;
        }

        if (a_menu.IsShowing)
        {
            a_menu.Prepare(false);
            m_hiding.Add(a_menu);
            return true;
        }

        if (a_menu.IsTransitioning)
        {
            m_hiding.Add(a_menu);
        }
        else
        {
            Release(a_menu);
        }

        return false;
    }

    /// <summary>
    /// Menus instantiated at run time live for one showing.
    /// </summary>
    private static void Release(Menu a_menu)
    {
        if (a_menu != null && a_menu.name.EndsWith("(Clone)"))
        {
            Object.Destroy(a_menu.gameObject);
        }
    }
}
