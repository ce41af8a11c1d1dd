/*
 * Declares an empty serializable class that holds no data or behaviour.
 */
using System;
[Serializable]
public class CardActivationConfig {
}
