/*
 * Compares two values in three stages. Plain Equals is tried first, then an fsIEquatable
 * comparison from either side. Last comes an element-by-element comparison of lists, unless
 * sequence comparison is turned off.
 */
using System.Collections;
using System.Collections.Generic;


namespace ParadoxNotion.Serialization
{
    public static class fsEquatable
    {

        //value types are also ok as args, and nulls are ok as args
        public static bool fsEquals(object a_lhs, object a_rhs, bool a_ignoreSequenceEquals = false)
        {

            if ( Equals(a_lhs, a_rhs) ) { return true; }

            //handle fsIEquatable
            var lhsEquatable = a_lhs as fsIEquatable;
            // Once the left side is fsIEquatable its answer is final, even a false one. The right
            // side is only asked when the left is not fsIEquatable.
            if ( lhsEquatable != null )
            {
                return lhsEquatable.fsEquals(a_rhs);
            }

            //handle inverse fsIEquatable
            var rhsEquatable = a_rhs as fsIEquatable;
            if ( rhsEquatable != null )
            {
                return rhsEquatable.fsEquals(a_lhs);
            }


            //special care for IList
            if ( !a_ignoreSequenceEquals )
            {
                var lhsList = a_lhs as IList;
                var rhsList = a_rhs as IList;
                // A side that is not an IList counts as length 0. Null compared with an empty list
                // therefore returns true, and null compared with a three-element list returns
                // false.
                if ( lhsList != null || rhsList != null )
                {
                    var lhsLength = lhsList == null ? 0 : lhsList.Count;
                    var rhsLength = rhsList == null ? 0 : rhsList.Count;
                    if ( lhsLength == rhsLength )
                    {
                        for ( var i = 0; i < lhsLength; i++ )
                        {
                            var lhsObj = lhsList[i];
                            var rhsObj = rhsList[i];
                            // Elements are compared recursively with the default
                            // a_ignoreSequenceEquals of false, so nested lists are always compared
                            // element by element.
                            if ( !fsEquals(lhsObj, rhsObj) ) { return false; }
                        }
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
