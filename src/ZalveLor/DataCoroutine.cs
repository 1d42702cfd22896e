/*
 * Runs an enumerator as a coroutine on the owner as soon as it is constructed. After every step it
 * stores the value just yielded in result, cast to T.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
	public class DataCoroutine<T>
    {
        private IEnumerator _target;
        public T result;

        public DataCoroutine(MonoBehaviour owner, IEnumerator target)
        {
            this._target = target;
            Coroutine = owner.StartCoroutine(Run());
        }

        public Coroutine Coroutine { get; private set; }

        private IEnumerator Run()
        {
            while (_target.MoveNext())
            {
                result = (T)_target.Current;
                yield return result;
            }
        }
    }
}
