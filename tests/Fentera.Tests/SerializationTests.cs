/*
 * Serializes a SetBoolean task through its base Task type and reads it back, checking that the
 * concrete type, the Toggle mode and the parameter's name survive.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion.Serialization;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// Task data written to JSON and read back through the project's own direct converters.
    /// </summary>
    public class SerializationTests : EngineTest
    {
        [Fact]
        public void SetBooleanTaskRoundTripsThroughItsDirectConverter()
        {
            var task = new SetBoolean();
            task.boolVariable = new BBParameter<bool> { name = "isOpen" };
            task.setTo = SetBoolean.BoolSetModes.Toggle;

            // Because it is declared as Task, the JSON must record the concrete type; otherwise
            // the as-cast below yields null and the NotNull check fails.
            string json = JSONSerializer.Serialize(typeof(Task), task);
            var read = JSONSerializer.Deserialize<Task>(json) as SetBoolean;

            Assert.NotNull(read);
            Assert.Equal(SetBoolean.BoolSetModes.Toggle, read.setTo);
            Assert.Equal("isOpen", read.boolVariable.name);
        }
    }
}
