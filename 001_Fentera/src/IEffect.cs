/// <summary>
/// Effect fired by event name on a model, with optional context and channels.
/// </summary>
public interface IEffect
{
	void Trigger(string a_event, Model a_model, EffectContext? a_context, EffectController.EffectChannel a_channelsTriggered);
}
