// Stand-in for NodeCanvas's Blackboard: the part that joins the game's own types (saved values, card holders).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public partial class Blackboard : ICardHolder, ICardSetHolder
    {
        /// <summary>
        /// Values of the variables that can live outside the scene (engine objects are left out).
        /// </summary>
        public Fentera.Data.BlackboardData Save()
        {
            return new Fentera.Data.BlackboardData { Json = SerializeValues(variables.Values) };
        }

        public void Load(Fentera.Data.BlackboardData a_data)
        {
            if (a_data != null)
            {
                LoadValues(a_data.Json);
            }
        }

        public IEnumerable<Card> GetCards()
        {
            return AssetsOf<Card>();
        }

        public IEnumerable<CardSet> GetCardSets()
        {
            return AssetsOf<CardSet>();
        }

        /// <summary>
        /// The T assets the variables hold, directly or through asset links, alone or in lists.
        /// </summary>
        private IEnumerable<T> AssetsOf<T>() where T : UnityEngine.Object, IAsset
        {
            foreach (var variable in variables.Values)
            {
                var value = variable.value;
                var items = value is string || !(value is IEnumerable) ? new[] { value } : ((IEnumerable)value).Cast<object>();
                foreach (var item in items)
                {
                    var asset = item as T ?? (item is AssetLink<T> ? ((AssetLink<T>)item).Resolve() : null);
                    if (asset != null)
                    {
                        yield return asset;
                    }
                }
            }
        }
    }
}
