/*
 * Connection type that ETNode declares for its outgoing links; it adds no behaviour.
 */
using NodeCanvas.Framework;

public class ETConnection : Connection
{
}
