/*
 * Tests the StateStack that scene states run on. One state is pushed, pushes a child with a
 * starting phase, is returned to when the child pulls itself, then swaps itself for a last state.
 * A log of Begin and Phase, read at each run, is checked against the expected order over three
 * Update calls.
 */
using System.Collections.Generic;
using Xunit;

namespace Pluto.Tests
{
    public class StateStackTests
    {
        // Every scene runs its states on a StateStack: a state pushes the next one, swaps itself out or pulls itself.
        [Fact]
        public void StatesPushSwapAndPullWithBeginAndPhase()
        {
            var stack = new StateStack();
            var log = new List<string>();
            // The child pulls itself and returns Continue, so the state beneath it runs again
            // within the same Update.
            StateStack.Result Child()
            {
                log.Add("child begin=" + stack.Begin + " phase=" + stack.Phase);
                stack.Pull();
                return StateStack.Result.Continue;
            }
            StateStack.Result Last()
            {
                log.Add("last begin=" + stack.Begin);
                return StateStack.Result.Yield;
            }
            StateStack.Result First()
            {
                log.Add("first begin=" + stack.Begin + " phase=" + stack.Phase);
                switch (stack.Phase)
                {
                    case 0:
                        stack.Phase = 1;
                        // The child starts at phase 7, while this state keeps the phase 1 it set.
                        // The log shows each state on the stack has its own phase.
                        stack.Push(Child, 7);
                        return StateStack.Result.Continue;
                    default:
                        stack.Swap(Last);
                        return StateStack.Result.Yield;
                }
            }
            stack.Push(First);
            Assert.False(stack.IsEmpty());

            // The first Update logs three lines: first, child, first again, because Continue keeps
            // running the top state. Swapping and returning Yield ends that Update. The second and
            // third Updates each run Last once, with Begin true only the first time.
            stack.Update();
            stack.Update();
            stack.Update();

            Assert.Equal(new[] {
                "first begin=True phase=0",
                "child begin=True phase=7",
                "first begin=False phase=1",
                "last begin=True",
                "last begin=False",
            }, log);
            // Last was swapped in for First rather than pushed on it, so one Pull empties the
            // stack.
            stack.Pull();
            Assert.True(stack.IsEmpty());
        }
    }
}
