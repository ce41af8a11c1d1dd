/*
 * Holds one string, set in the constructor and exposed read-only.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using NodeCanvas.Framework.Internal;
using UnityEngine;


public class StringParam
{
   private string m_string;

   public StringParam(string a_string)
   {
      m_string = a_string;
   }

   public string String
   {
      get { return m_string; }
   }
}
