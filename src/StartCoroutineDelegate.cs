/*
 * Starts a coroutine on a scene host and returns its handle (SystemEvt.StartCoroutineCorouDelgate).
 */
using System.Collections;
using UnityEngine;

public delegate Coroutine StartCoroutineDelegate(IEnumerator routine);
