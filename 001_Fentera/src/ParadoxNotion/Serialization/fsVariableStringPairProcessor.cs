/*
 * Before a VariableString.Pair is deserialized, rewrites its "$type" entry. A single-argument
 * generic over a Card type becomes the same generic over CardLink, and one over List<Card> becomes
 * one over List<CardLink>. Any other data is left as it is.
 */
using ParadoxNotion.Serialization.FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ParadoxNotion.Serialization
{
    public class fsVariableStringPairProcessor : fsObjectProcessor
    {
        public override bool CanProcess(Type type)
        {
            return ReflectionTools.RTIsAssignableFrom(typeof(VariableString.Pair), type);
        }

        public override void OnBeforeDeserialize(Type storageType, ref fsData data)
        {
            // Null data has no dictionary to inspect, so it passes through unchanged.
            if ( data.IsNull )
            {
                return;
            }

            // Make sure that we point towards the card links rather than the actual cards
            // This is to avoid circular dependency resolution
            var testType = data.AsDictionary;
            // Without a "$type" entry there is no type name to rewrite.
            if ( testType.ContainsKey("$type") )
            {
                // Names that do not resolve to a type, and types that are not generic, are left
                // untouched.
                var type = ReflectionTools.GetType(testType["$type"].AsString);
                if ( type != null && type.IsGenericType )
                {
                    var genericTypes = type.GetGenericArguments();
                    if ( genericTypes.Length == 1 )
                    {
                        var generic = type.GetGenericArguments()[0];
                        // Example: a "$type" naming G<SomeCard>, where SomeCard derives from Card,
                        // becomes G<CardLink>. G<int> matches neither branch and keeps its name.
                        if ( typeof(Card).IsAssignableFrom(generic) )
                        {
                            var genericType = type.GetGenericTypeDefinition();
                            var replacementType = genericType.MakeGenericType(typeof(CardLink));
                            // testType is the dictionary held inside data, so replacing the entry
                            // changes the data that deserialization reads next.
                            testType["$type"] = new fsData(replacementType.FullName);
                        }
                        else if ( generic == typeof(List<Card>) )
                        {
                            var genericType = type.GetGenericTypeDefinition();
                            var replacementType = genericType.MakeGenericType(typeof(List<CardLink>));
                            testType["$type"] = new fsData(replacementType.FullName);
                        }
                    }
                }
            }
        }
    }
}
