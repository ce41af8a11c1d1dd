/*
 * Builds the debug menu's category tab by reflecting over the static members of its own assembly.
 * Initialize sorts the types and collects attributed fields, properties, methods and suppliers
 * into Category objects, then sorts the categories and hands their names to the toolbar control.
 * BuildControls turns the chosen category into row controls. It runs after Initialize, on
 * selection, on a category switch and once a second while a supplier category is shown. m_values
 * and m_methods span all categories and feed only the hotkey check in Update. Initialize must run
 * first; until it does, no category exists and the tab reports itself unavailable.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Fentera.UI
{
    /// <summary>
    /// The debug menu's own tab: every static member marked with DebugAttribute, and every
    /// DynamicDebugMethodSupplierAttribute method, grouped under its DebugCategoryAttribute. The
    /// category bar sits in the toolbar; the rows of the chosen category scroll below it. The
    /// values' and methods' hotkeys are checked every frame, shown or not.
    /// </summary>
    [DebugWindow("Debug")]
    public class DebugCategoryWindow : BaseDebugWindow
    {
        /// <summary>
        /// Members without a category of their own or of their declaring type go here.
        /// </summary>
        private const string k_defaultCategory = "General";

        /// <summary>
        /// While a category with suppliers is shown, their entries are asked for again this often,
        /// so labels such as "Lock"/"Unlock" follow the game.
        /// </summary>
        private const float k_dynamicRefreshInterval = 1.0f;

        /// <summary>
        /// Only static members are found, including private ones. DeclaredOnly stops inherited
        /// statics from being listed again under each derived type.
        /// </summary>
        private const BindingFlags k_memberFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// One tab of the category bar. Its values, methods and suppliers are fixed at Initialize,
        /// but suppliers are invoked again on every rebuild.
        /// </summary>
        private class Category
        {
            public Category(string a_name)
            {
                Name = a_name;
            }

            public string Name { get; private set; }
            public readonly List<DebugValue> Values = new List<DebugValue>();
            public readonly List<DebugMethod> Methods = new List<DebugMethod>();
            public readonly List<DynamicDebugMethodSupplier> Suppliers = new List<DynamicDebugMethodSupplier>();
        }

        /// <summary>
        /// Every list is cleared first, so a second Initialize rescans instead of adding duplicate
        /// rows and hotkeys.
        /// </summary>
        public override void Initialize()
        {
            m_categories.Clear();
            m_values.Clear();
            m_methods.Clear();

            Type[] types = GetTypes(typeof(DebugCategoryWindow).Assembly);
            // Sorted so the rows keep one order from run to run.
            Array.Sort(types, (a_left, a_right) => string.CompareOrdinal(a_left.FullName, a_right.FullName));
            for (int i = 0; i < types.Length; i++)
            {
                Type type = types[i];
                // Open generic types are skipped because their static members cannot be read or
                // invoked without type arguments.
                if (type == null || type.ContainsGenericParameters)
                {
                    continue;
                }

                // Within a category, rows follow this order: fields before properties, type by
                // type in the sorted order.
                AddFields(type);
                AddProperties(type);
                AddMethods(type);
            }

            // This sort must come before the names array is built. That way the control's index i
            // names m_categories[i], which CurrentCategory relies on.
            m_categories.Sort((a_left, a_right) => string.CompareOrdinal(a_left.Name, a_right.Name));

            string[] names = new string[m_categories.Count];
            for (int i = 0; i < m_categories.Count; i++)
            {
                names[i] = m_categories[i].Name;
            }

            m_categoryControl = new DebugCategoryControl(names);
            m_categoryControl.OnCategoryChanged = OnCategoryChanged;
            // The toolbar is cleared so a repeated Initialize does not add a second category bar.
            ToolbarControls.Clear();
            ToolbarControls.Add(m_categoryControl);

            BuildControls();
        }

        public override bool IsAvailable()
        {
            // A category is created only when an entry is added to it, so any category counts as
            // content.
            return m_categories.Count > 0;
        }

        public override void Update(bool a_isSelected)
        {
            // Hotkeys are polled before the selection check, so they work while another tab is
            // shown.
            UpdateHotKeys();

            // Example: rows built at 10.0 set the next refresh to 11.0. An Update at 11.02
            // rebuilds them and moves the refresh to 12.02. Categories without suppliers are never
            // rebuilt here.
            if (a_isSelected && Time.unscaledTime >= m_nextDynamicRefreshTime)
            {
                Category category = CurrentCategory;
                if (category != null && category.Suppliers.Count > 0)
                {
                    BuildControls();
                }
            }
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // Entries of suppliers are built afresh whenever the tab is shown.
            BuildControls();
        }

        /// <summary>
        /// Null before Initialize or when the control reports an index outside the list, for
        /// example -1.
        /// </summary>
        private Category CurrentCategory
        {
            get
            {
                if (m_categoryControl == null)
                {
                    return null;
                }

                int index = m_categoryControl.CurrentCategory;
                if (index < 0 || index >= m_categories.Count)
                {
                    return null;
                }

                return m_categories[index];
            }
        }

        /// <summary>
        /// The argument is not used; BuildControls reads the index back from the control.
        /// </summary>
        private void OnCategoryChanged(int a_category)
        {
            BuildControls();
        }

        /// <summary>
        /// Rebuilds the rows of the current category: values, then methods, then the entries its
        /// suppliers give now. The selection index is kept, so a refresh does not move it.
        /// </summary>
        private void BuildControls()
        {
            // The timer is reset on every rebuild path, including an empty category, so a manual
            // switch or selection also delays the next periodic refresh by a full interval.
            m_nextDynamicRefreshTime = Time.unscaledTime + k_dynamicRefreshInterval;

            // Cleared before the null check, so having no category leaves no stale rows.
            Controls.Clear();

            Category category = CurrentCategory;
            if (category == null)
            {
                return;
            }

            for (int i = 0; i < category.Values.Count; i++)
            {
                DebugValue value = category.Values[i];
                // AddFields and AddProperties only admit these three types, so every value gets a
                // row.
                if (value.Type == typeof(bool))
                {
                    Controls.Add(new DebugBoolValueControl(value));
                }
                else if (value.Type == typeof(int))
                {
                    Controls.Add(new DebugIntValueControl(value));
                }
                else if (value.Type == typeof(float))
                {
                    Controls.Add(new DebugFloatValueControl(value));
                }
            }

            for (int i = 0; i < category.Methods.Count; i++)
            {
                Controls.Add(new DebugMethodControl(category.Methods[i]));
            }

            for (int i = 0; i < category.Suppliers.Count; i++)
            {
                List<DynamicDebugMethod> methods = InvokeSupplier(category.Suppliers[i]);
                if (methods == null)
                {
                    continue;
                }

                for (int j = 0; j < methods.Count; j++)
                {
                    // Null entries in a supplier's list are skipped rather than given a row.
                    if (methods[j] != null)
                    {
                        Controls.Add(new DynamicDebugMethodControl(methods[j]));
                    }
                }
            }
        }

        /// <summary>
        /// A supplier that returns null gives no rows. One that throws is logged once, until it
        /// succeeds again, so the periodic refresh does not flood the log.
        /// </summary>
        private List<DynamicDebugMethod> InvokeSupplier(DynamicDebugMethodSupplier a_supplier)
        {
            try
            {
                List<DynamicDebugMethod> methods = a_supplier.Invoke();
                // A success removes the supplier from the failed set, so a later failure is logged
                // again.
                m_failedSuppliers.Remove(a_supplier);
                return methods;
            }
            catch (Exception exception)
            {
                // HashSet.Add returns false when the supplier already failed, which suppresses the
                // repeat warning.
                if (m_failedSuppliers.Add(a_supplier))
                {
                    // When the exception is a TargetInvocationException with an inner exception,
                    // the inner one is logged because it holds the supplier's own error.
                    Exception cause = exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception;
                    Debug.LogWarning("Debug menu entries could not be built: " + cause);
                }
                return null;
            }
        }

        /// <summary>
        /// A combination fires on the frame its last key goes down while the others are held: a bool
        /// value flips, a method runs.
        /// </summary>
        private void UpdateHotKeys()
        {
            // These flat lists cover every category, so a hotkey works whichever category is
            // chosen. Supplier entries have no hotkeys.
            for (int i = 0; i < m_values.Count; i++)
            {
                if (HotKeysTriggered(m_values[i].HotKeys))
                {
                    m_values[i].Invert();
                }
            }

            for (int i = 0; i < m_methods.Count; i++)
            {
                if (HotKeysTriggered(m_methods[i].HotKeys))
                {
                    m_methods[i].Invoke();
                }
            }
        }

        private static bool HotKeysTriggered(KeyCode[] a_hotKeys)
        {
            if (a_hotKeys == null || a_hotKeys.Length == 0)
            {
                return false;
            }

            // Example: with {LeftShift, F1}, Shift held from earlier and F1 pressed this frame
            // gives true. The next frame both keys are still held but neither went down, so
            // holding does not repeat. Any key not held returns false at once.
            bool anyDown = false;
            for (int i = 0; i < a_hotKeys.Length; i++)
            {
                if (!Input.GetKey(a_hotKeys[i]))
                {
                    return false;
                }
                if (Input.GetKeyDown(a_hotKeys[i]))
                {
                    anyDown = true;
                }
            }

            return anyDown;
        }

        private void AddFields(Type a_type)
        {
            FieldInfo[] fields = a_type.GetFields(k_memberFlags);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                DebugAttribute attribute = DebugManager.GetAttribute<DebugAttribute>(field);
                if (attribute == null)
                {
                    continue;
                }

                // Readonly (IsInitOnly) and const (IsLiteral) fields cannot be written, so they
                // are rejected with a warning and the scan goes on.
                if (!IsSupportedValueType(field.FieldType) || field.IsInitOnly || field.IsLiteral)
                {
                    Debug.LogWarning("Debug value " + a_type.Name + "." + field.Name + " must be a writable bool, int or float.");
                    continue;
                }

                DebugValue value = new DebugValue(attribute.Name, attribute.Description, attribute.HotKeys, field);
                // Kept twice: in m_values for hotkeys and in the category for its row.
                m_values.Add(value);
                GetCategory(field, a_type).Values.Add(value);
            }
        }

        private void AddProperties(Type a_type)
        {
            PropertyInfo[] properties = a_type.GetProperties(k_memberFlags);
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo property = properties[i];
                DebugAttribute attribute = DebugManager.GetAttribute<DebugAttribute>(property);
                if (attribute == null)
                {
                    continue;
                }

                // DebugValue reads and writes through the public accessors only.
                if (!IsSupportedValueType(property.PropertyType) || property.GetGetMethod() == null || property.GetSetMethod() == null)
                {
                    Debug.LogWarning("Debug value " + a_type.Name + "." + property.Name + " must be a bool, int or float with a public getter and setter.");
                    continue;
                }

                DebugValue value = new DebugValue(attribute.Name, attribute.Description, attribute.HotKeys, property);
                m_values.Add(value);
                GetCategory(property, a_type).Values.Add(value);
            }
        }

        private void AddMethods(Type a_type)
        {
            MethodInfo[] methods = a_type.GetMethods(k_memberFlags);
            for (int i = 0; i < methods.Length; i++)
            {
                MethodInfo method = methods[i];

                DebugAttribute attribute = DebugManager.GetAttribute<DebugAttribute>(method);
                if (attribute != null)
                {
                    // Methods with parameters or open generic parameters are refused because
                    // DebugMethod invokes them with no arguments.
                    if (method.GetParameters().Length != 0 || method.ContainsGenericParameters)
                    {
                        Debug.LogWarning("Debug method " + a_type.Name + "." + method.Name + " must take no parameters.");
                    }
                    else
                    {
                        DebugMethod debugMethod = new DebugMethod(attribute.Name, attribute.Description, attribute.HotKeys, method);
                        m_methods.Add(debugMethod);
                        GetCategory(method, a_type).Methods.Add(debugMethod);
                    }
                }

                // The two attributes are checked separately, so one method can be both a menu
                // entry and a supplier.
                DynamicDebugMethodSupplierAttribute supplierAttribute = DebugManager.GetAttribute<DynamicDebugMethodSupplierAttribute>(method);
                if (supplierAttribute != null)
                {
                    // The return type must match exactly; a derived list type or another
                    // collection is refused.
                    if (method.GetParameters().Length != 0 || method.ReturnType != typeof(List<DynamicDebugMethod>))
                    {
                        Debug.LogWarning("Debug entry supplier " + a_type.Name + "." + method.Name + " must take no parameters and return List<DynamicDebugMethod>.");
                    }
                    else
                    {
                        // A supplier's category comes from its own attribute only, never from the
                        // member or declaring type. A null or empty name lands in the default
                        // category.
                        GetCategory(supplierAttribute.Category).Suppliers.Add(new DynamicDebugMethodSupplier(method));
                    }
                }
            }
        }

        private static bool IsSupportedValueType(Type a_type)
        {
            return a_type == typeof(bool) || a_type == typeof(int) || a_type == typeof(float);
        }

        /// <summary>
        /// The member's own category wins over its declaring type's.
        /// </summary>
        private Category GetCategory(MemberInfo a_member, Type a_declaringType)
        {
            // Example: a field with no category, in a class marked with category "Audio", goes to
            // "Audio". With neither attribute it goes to the default category.
            DebugCategoryAttribute category = DebugManager.GetAttribute<DebugCategoryAttribute>(a_member);
            if (category == null)
            {
                category = DebugManager.GetAttribute<DebugCategoryAttribute>(a_declaringType);
            }

            return GetCategory(category != null ? category.Category : k_defaultCategory);
        }

        /// <summary>
        /// Finds a category by exact, case-sensitive name, creating it when missing, so "audio" and
        /// "Audio" become separate tabs.
        /// </summary>
        private Category GetCategory(string a_name)
        {
            if (string.IsNullOrEmpty(a_name))
            {
                a_name = k_defaultCategory;
            }

            for (int i = 0; i < m_categories.Count; i++)
            {
                if (m_categories[i].Name == a_name)
                {
                    return m_categories[i];
                }
            }

            Category category = new Category(a_name);
            m_categories.Add(category);
            return category;
        }

        /// <summary>
        /// Types that fail to load are left out rather than losing the whole assembly.
        /// </summary>
        private static Type[] GetTypes(Assembly a_assembly)
        {
            try
            {
                // Assembly.GetTypes throws ReflectionTypeLoadException when some types cannot
                // load.
                return a_assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                List<Type> types = new List<Type>();
                // The exception's Types array holds null where a type failed and the loaded Type
                // elsewhere, so keeping the non-null entries gives every type that did load.
                for (int i = 0; i < exception.Types.Length; i++)
                {
                    if (exception.Types[i] != null)
                    {
                        types.Add(exception.Types[i]);
                    }
                }
                return types.ToArray();
            }
        }

        private readonly List<Category> m_categories = new List<Category>();
        private readonly List<DebugValue> m_values = new List<DebugValue>();
        private readonly List<DebugMethod> m_methods = new List<DebugMethod>();
        /// <summary>
        /// Suppliers whose last call threw. Membership decides whether another failure is logged.
        /// </summary>
        private readonly HashSet<DynamicDebugMethodSupplier> m_failedSuppliers = new HashSet<DynamicDebugMethodSupplier>();
        private DebugCategoryControl m_categoryControl;
        /// <summary>
        /// Compared against Time.unscaledTime, so the refresh keeps running while the game's time
        /// scale is zero.
        /// </summary>
        private float m_nextDynamicRefreshTime;
    }
}
