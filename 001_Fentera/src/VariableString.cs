/*
 * A localised string whose text holds {name} placeholders, each bound to a blackboard variable
 * through a PairContainer. UpdatePairings scans the localised text and adds a container for each
 * new placeholder name. GetValue localises the key and replaces each placeholder with its
 * variable's current value, while GetPreview puts the variable itself in its place for display.
 * SetKey rescans when given a library, Set copies the key and cloned pairs from another instance,
 * and Duplicate copies the key's text for every locale into another library. GetVariableChanges
 * compares variable values with a per-instance cache to report what changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion.Serialization;
using ParadoxNotion.Serialization.FullSerializer;


[Serializable]
public class VariableString : IStringLibraryReader
{
   [SerializeField]
   public string m_key;

   [SerializeField]
   [IncludeParseVariables]
   public List<PairContainer> PairContainers = new List<PairContainer>();

   /// <summary>
   /// The last value seen for each container. It is keyed by container reference, since
   /// PairContainer does not override Equals, and is not serialized.
   /// </summary>
   private Dictionary<PairContainer, object> m_cachedPairValues = new Dictionary<PairContainer, object>();

   public VariableString()
   {   
   }

   public VariableString(IStringLibraryReader a_reader)
   {
      // A null reader throws here.
      m_key = a_reader.Key;
   }

   /// <summary>
   /// a_sourceStringLibrary is where the original key/strings are stored
   /// a_targetStringLibrary is where where they key/strings are copied to
   ///
   /// NOTE: in advanced scenarios where you have multiple string libraries, the keys/strings may already or may
   /// not already exist in a_targetStringLibrary
   /// </summary>
   public void Duplicate(StringLibrary a_sourceStringLibrary, StringLibrary a_targetStringLibrary)
   {
      // Find the string library info based on the key
      var sourceInfo = StringLibrary.GetEntryInfoByKey(m_key, a_sourceStringLibrary);
      // Find the index of the entry in the string library
      var sourceIndex = a_sourceStringLibrary.Entries.IndexOf(sourceInfo.Entry);
      
      
      // Attempt to add it to the target string library (the entry may already exist)
      a_targetStringLibrary.AddKey(sourceInfo.Entry.Name, this); // This may create a new entry in the lib or get the existing one
      // Find the entry in the target string library
      var targetInfo = StringLibrary.GetEntryInfoByKey(m_key, a_targetStringLibrary);
      // Find the entry index
      var targetIndex = a_targetStringLibrary.Entries.IndexOf(targetInfo.Entry);
      
      // Only source locales are visited, so a target locale with no matching source keeps its
      // value. Indexing by i lets a newly created locale take the same position it has in the
      // source.
      for (var i = 0; i < a_sourceStringLibrary.Locales.Count; i++)
      {
         var sourceLocale = a_sourceStringLibrary.Locales[i];
         
         // Find the matching target locale
         var targetLocale = a_targetStringLibrary.Locales.FirstOrDefault(l => l.Id == sourceLocale.Id);
         if (targetLocale == null)
         {
            // Target locale doesn't exist, this is an advanced dup scenario
            
            // Create target locale with the proper entry spacing
            targetLocale = new Locale(sourceLocale.Id, Enumerable.Repeat(string.Empty, a_targetStringLibrary.Entries.Count).ToList());
            
            // Insert target locale in place of the source locale
            a_targetStringLibrary.Locales.Insert(i, targetLocale);
         }
         
         // Copy the value from one entry to another
         targetLocale.Values[targetIndex] = sourceLocale.Values[sourceIndex];
      }
   }
   
   public string GetPreview(StringLibrary a_stringLibrary)
   {
      // A null library or null key gives an empty string; an empty key is still passed to
      // Localise.
      if (a_stringLibrary == null){ return string.Empty; }
      if (Key==null) { return string.Empty; }

      var result = a_stringLibrary.Localise(Key);

      foreach (var pc in PairContainers)
      {
         // Containers with a null Pair or an empty pair key are skipped here. The replacement
         // wraps the variable's own text in braces, showing the binding rather than its value.
         if (pc.Pair != null && !String.IsNullOrEmpty(pc.Pair.Key))
         {
            result = result.Replace("{" + pc.Pair.Key + "}",
                                    "{" + pc.Pair.Variable.ToString() + "}");
         }
      }

      return result;
   }

   /// <summary>
   /// Only adds containers, never removes them. It returns true exactly when at least one new
   /// placeholder name was found.
   /// </summary>
   public bool UpdatePairings(StringLibrary a_stringLibrary)
   {
      var oldCount = PairContainers.Count;
      var value = a_stringLibrary.Localise(m_key);
      
      int index = -1;
      for (var i = 0; i < value.Length; i++)
      {
         var c = value[i];
         // A second '{' while one is open cancels it, so "{{name}" and "{a{b}" yield no
         // placeholder; "Hi {name}" yields "name".
         if (c == '{')
         {
            if (index == -1)
            {
               index = i + 1;
            }
            else
            {
               index = -1;
            }
         }
         else if (c == '}' && index > -1)
         {
            var length = i - index;
            // An empty "{}" adds nothing and leaves index set.
            if (length > 0)
            {
               var pairString = value.Substring(index, length);
               
               // Duplicates are checked against the container Key, so a name used twice in the
               // text gets one container. The new container has a Key but no Pair yet.
               if (!PairContainers.Any(pc => pc.Key == pairString))
               {
                  PairContainers.Add(new PairContainer(pairString));
               }
               index = -1;
            }
         }
      }
      
      return oldCount != PairContainers.Count;
   }


   public void CheckConfig(string a_name, object a_context)
   {
      // Walks each container down to its variable and reads the variable's value, stopping at any
      // null link; nothing is returned or stored.
      for (var i = 0; i < PairContainers.Count; i++)
      {
         var pairValue = PairContainers[i];
         if (pairValue != null)
         {
            var pair = pairValue.Pair;
            if (pair != null)
            {
               var var = pair.Variable;
               if (var != null)
               {
                  var ponderTooltip = var.value;
               }
            }
         }
      }
   }

   public string DebugValidate(string a_name,
                                IBlackboard a_blackboard,
                                List<IBlackboard> a_nestedBlackboards)
   {
      var errorMsg = string.Empty;
      // Messages are appended with no separator. The checks run in order: null container, null
      // pair, null variable, a variable that isNone, and a variable that does not resolve to the
      // given or nested blackboards. An empty result means every check passed.
      for (var i = 0; i < PairContainers.Count; i++)
      {
         var pairValue = PairContainers[i];
         if (pairValue != null)
         {
            var pair = pairValue.Pair;
            if (pair != null)
            {
               var var = pair.Variable;
               if (var != null)
               {
                  var ponderTooltip = var.value;
                  if (var.isNone)
                  {
                     errorMsg += String.Format("VariableString {0} has a variable that isNone", a_name);
                  }
                  else
                  {
                     if (!var.ResolvesToBlackBoard(a_blackboard, a_nestedBlackboards))
                     {
                        errorMsg += String.Format("VariableString {0} has a variable that doesn't resolve to a blackboard (" + var.name + ")", a_name);
                     }   
                  }
               }
               else
               {
                  errorMsg += String.Format("VariableString {0} has a null variable", a_name);
               }
            }
            else
            {
               errorMsg += String.Format("VariableString {0} has a null pair", a_name);
            }
         }
         else
         {
            errorMsg += String.Format("VariableString {0} has a null pair container", a_name);
         }
      }

      return errorMsg;
   }

   /// <summary>
   /// Copies the StringLink defined in a_variableString to the variable
   /// If the StringLink has variables, copies the variable connection from a_variableString to the variable e.g. {color}
   /// </summary>
   public void Set(VariableString a_variableString, StringLibrary a_lib, IBlackboard a_bb, List<IBlackboard> a_nestedBbs)
   {
      // SetKey rescans pairings only when the key changes and a_lib is not null, so the lists
      // compared below depend on that.
      SetKey(a_variableString, a_lib);
      for (var i = 0; i < PairContainers.Count; i++)
      {
         // Containers are matched by index, so a_variableString must have at least as many
         // containers, in the same order, or this throws.
         var otherPair = a_variableString.PairContainers[i];
         var pair = PairContainers[i];

         // The clone keeps the key and variable name but is a new parameter bound to a_bb and
         // a_nestedBbs.
         pair.Pair = otherPair.Pair.Clone(a_bb, a_nestedBbs);
      }
   }

   public string Key
   {
      get { return m_key; }
   }

   public bool HasKey
   {
      get { return !String.IsNullOrEmpty(Key); }
   }

   public string GetValue(StringLibrary a_stringLibrary)
   {      
      return ProcessPairContainers(GetValueUnprocessed(a_stringLibrary), a_stringLibrary);
   }
   
   public string GetValueUnprocessed(StringLibrary a_stringLibrary)
   {
      if (a_stringLibrary == null){ return string.Empty; }
      if (Key==null) { return string.Empty; }

      return a_stringLibrary.Localise(Key);
   }

   private string ProcessPairContainers(string a_result, StringLibrary a_lib)
   {
      // Every container must have a non-null Pair here, because its Key is read before
      // GetPairContainerValue checks for null.
      foreach (var p in PairContainers)
      {
         a_result = a_result.Replace("{" + p.Pair.Key + "}", GetPairContainerValue(p, a_lib));
      }

      return a_result;
   }

   public static string GetPairContainerValue(PairContainer a_container, StringLibrary a_lib)
   {
      // A missing container, a missing pair or an unset variable (isNull) all produce the literal
      // text *VAR* in the output.
      if (a_container != null && a_container.Pair != null && !a_container.Pair.Variable.isNull)
      {
         return GetPairValue(a_container.Pair, a_lib);
      }
      else
      {
         return "*VAR*";
      }
   }
   
   public static string GetPairValue(Pair a_pair, StringLibrary a_lib)
   {
      // When a LocalisationManager instance exists, the value goes through its LocaliseParameter;
      // otherwise plain ToString is used.
      if (LocalisationManager.Instance != null)
      {
         return LocalisationManager.Instance.LocaliseParameter(a_pair.Variable.value, a_lib, true);
      }
      
      return a_pair.Variable.value.ToString();
   }
   
   public void SetKey(
      string a_key,
      StringLibrary a_stringLibrary)
   {
      // Setting the same key again is a no-op. With a null library the key changes but the
      // placeholders are not rescanned.
      if (m_key != a_key)
      {
         m_key = a_key;

         if (a_stringLibrary != null)
         {
            UpdatePairings(a_stringLibrary);
         }
      }
   }

   public void SetKey(IStringLibraryReader a_reader, StringLibrary a_stringLibrary)
   {
      // A null reader sets an empty key.
      var key = a_reader == null ? string.Empty : a_reader.Key;
      SetKey(key, a_stringLibrary);
   }

   /// <summary>
   /// The first call for a container only stores its value in the cache and reports nothing. After
   /// that, each differing value is reported once and then cached: 3 on the first call gives
   /// nothing, and 5 on the next gives a Change from 3 to 5.
   /// </summary>
   public List<Change> GetVariableChanges()
   {
      var changes = new List<Change>();

      for (var i = 0; i < PairContainers.Count; i++)
      {
         var pairContainer = PairContainers[i];
         var blackboardValue = pairContainer.Pair.Variable.value;
         object cachedValue;
         if (m_cachedPairValues.TryGetValue(pairContainer, out cachedValue))
         {
            // object.Equals compares boxed values by value, so a value set again unchanged is not
            // reported.
            if (!object.Equals(blackboardValue, cachedValue))
            {
               changes.Add(new Change(pairContainer, cachedValue, blackboardValue));

               m_cachedPairValues[pairContainer] = blackboardValue;
            }
         }
         else
         {
            m_cachedPairValues.Add(pairContainer, blackboardValue);
         }
      }

      return changes;
   }

   /// <summary>
   /// Matches containers by Pair.Key and compares a_new's current values with a_old's cache.
   /// Neither cache is updated, and containers with no match or no cached value are skipped.
   /// </summary>
   public static List<Change> GetVariableChanges(VariableString a_old, VariableString a_new)
   {
      var changes = new List<Change>();

      for (var i = 0; i < a_new.PairContainers.Count; i++)
      {
         var pc = a_new.PairContainers[i];
         var oldPairContainer = a_old.PairContainers.FirstOrDefault(p => p.Pair.Key == pc.Pair.Key);
         if (oldPairContainer != null)
         {     
            var blackboardValue = (object)pc.Pair.Variable.value;
            object cachedValue;
            if (a_old.m_cachedPairValues.TryGetValue(oldPairContainer, out cachedValue))
            {
               if (!object.Equals(blackboardValue, cachedValue))
               {
                  changes.Add(new Change(pc, cachedValue, blackboardValue));
               }
            }
         }
      }

      return changes;
   }

   /// <summary>
   /// Binds one placeholder name (Key) to a Pair. If m_pairingString is non-empty after Unity
   /// deserialization, it is parsed as JSON and replaces Pair. Nothing writes it before
   /// serialization, and fsIgnore keeps it out of FullSerializer output.
   /// </summary>
   [Serializable]
   public class PairContainer : ISerializationCallbackReceiver
   {
      [IncludeParseVariables]
      public Pair Pair;
      
      public string Key = string.Empty;

      [SerializeField]
      [fsIgnore]
      public string m_pairingString;
      
      public PairContainer()
      {         
      }

      public PairContainer(string a_key)
      {
         Key = a_key;
      }
      
      public void OnAfterDeserialize()
      {
         if (!String.IsNullOrEmpty(m_pairingString))
         {
            Pair = JSONSerializer.Deserialize<Pair>(m_pairingString);
         }
      }

      public void OnBeforeSerialize()
      {
      }
   }
   
   /// <summary>
   /// Binds a placeholder key to a blackboard parameter; subclasses fix the parameter type and can
   /// recreate the binding on another blackboard.
   /// </summary>
   [Serializable]
   [SpoofAOT]
   public abstract class Pair
   {
      public string Key = string.Empty;

      public abstract BBParameter Variable { get; set; } 

      public abstract Pair Clone(IBlackboard a_bb, List<IBlackboard> a_nestedBbs);
      
      #region Construction (PairContainer creation)
      
      public Pair()
      {
      }
      
      /// <summary>
      /// Sets only the key; Pair&lt;T&gt; overrides it to also create the variable.
      /// </summary>
      public virtual void Init(string a_key, IBlackboard a_bb, List<IBlackboard> a_nestedBbs)
      {
         Key = a_key;
      }
      #endregion
   }
   
   [Serializable]
   public class Pair<T> : Pair
   {
      [SerializeField]
      public BBParameter<T> m_variable = new BBParameter<T>();
      public Pair()
      {
         
      }
      
      public override BBParameter Variable
      {
         get { return m_variable; }
         // The setter casts, so a parameter of another type throws InvalidCastException.
         set {  m_variable = (BBParameter<T>)value; }
      }

      /// <summary>
      /// The new pair gets the same key and variable name, with its parameter created for a_bb and
      /// a_nestedBbs rather than shared with this pair.
      /// </summary>
      public override Pair Clone(IBlackboard a_bb, List<IBlackboard> a_nestedBbs)
      {
         var p = new Pair<T>();
         p.Init(Key, a_bb, a_nestedBbs);
         p.Variable.name = Variable.name;
         
         return p;
      }
      
      public override void Init(string a_key, IBlackboard a_bb, List<IBlackboard> a_nestedBbs)
      {
         base.Init(a_key, a_bb, a_nestedBbs);

         // The cast in the Variable setter requires CreateInstance to return a BBParameter<T> for
         // typeof(T).
         Variable = BBParameter.CreateInstance(typeof(T), a_bb, a_nestedBbs);
      }
   }
   
   
   /// <summary>
   /// One reported change: the container, the value cached before and the value read now.
   /// </summary>
   public class Change
   {
      public PairContainer PairContainer;
      public object LastValue;
      public object NewValue;

      public Change(PairContainer a_pairContainer, object a_lastValue, object a_newValue)
      {
         PairContainer = a_pairContainer;
         LastValue = a_lastValue;
         NewValue = a_newValue;
      }
   }
}
