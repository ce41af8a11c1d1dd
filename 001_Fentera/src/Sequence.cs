/*
 * Runs ISequencable steps strictly one after another. Begin queues them all, then hands each step
 * Next as its completion callback, so the following step starts only when the current one calls
 * back. When the queue is empty the optional final callback fires; with an empty input it fires
 * straight away inside Begin.
 */
using System.Collections.Generic;

public class Sequence
{
    // Private Members (Fields)
    private	ISequencable	    m_current       = null;
    private System.Action       m_callback      = null;
    private Queue<ISequencable> m_queue         = new Queue<ISequencable>();


    // Public Methods

    public static Sequence Begin(IEnumerable<ISequencable> a_sequencables, System.Action a_callback)
    {

        Sequence sequence = new Sequence();

        foreach (var sequencable in a_sequencables)
        {
            sequence.Add(sequencable);
        }

        sequence.m_callback = a_callback;
        // The callback is assigned before Next runs, so an empty sequence still reaches it.
        sequence.Next();

        return sequence;
    }


    // Private Methods

    private void Add(ISequencable a_sequencable)
    {
        m_queue.Enqueue(a_sequencable);
    }

    private void Next()
    {
        m_current = null;

        if (m_queue.Count == 0)
        {
            End();
            return;
        }

        m_current = m_queue.Dequeue();
		// Next is passed as the completion callback, so the chain advances only when the current
		// step invokes it.
		m_current.Begin(Next);
    }

    private void End()
    {
        if (m_callback != null)        
            m_callback();
    }
}
