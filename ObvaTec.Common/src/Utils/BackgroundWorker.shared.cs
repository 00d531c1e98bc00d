/*
 * Declares an internal callback delegate that takes one untyped state object and returns nothing.
 */
namespace ObvaTec.Common.Utils
{
    internal delegate void TimerCallback(object state);
}
