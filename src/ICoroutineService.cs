/*
 * Runs coroutines keyed by an owner object, so all of one owner's routines can be stopped in a
 * single call.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public interface ICoroutineService
    {
        IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> routine);

        void StopCoroutine(object owner, IEnumerator<float> routine);

        void StopAllCoroutines(object owner);
    }
}
