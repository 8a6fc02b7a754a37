/*
 * Runs one HTTP GET through Unity's WWW as a coroutine and passes the response text to a stored
 * callback. CallServer keeps the callback and starts CallServer2 on the MonoBehaviour it is given.
 * CallServer2 polls once per frame until the request finishes or OutTime seconds pass. A completed
 * request with no error sends the body to HandleData; a timeout or error makes CallOver pass
 * string.Empty, so callers treat an empty string as failure. The static Count tracks requests in
 * flight across all instances.
 */
using UnityEngine;
using System;

namespace com.pelsalio.starsdk
{
    public class Responder : MonoBehaviour
    {
        [HideInInspector]
        //网络是否已连接
        public bool IsConnect=false;

        public System.Action<string> OnCallOver;
        
        //当前正在监视的服务
        public static int Count = 0;
        public static int tsig;  // for test

        // ready for shut down web-request
        bool isReceived;
        
        // close when this timeout is out
        public static int OutTime = 20;
        protected bool IsShowArguments = true;

        /// <summary>
        /// The coroutine belongs to go, so it stops if go is destroyed or its GameObject is
        /// deactivated.
        /// </summary>
        public void CallServer(MonoBehaviour go , string url ,Action<string> _OnCallOver){
            OnCallOver = _OnCallOver;
            go.StartCoroutine(CallServer2(url));
        }

        public System.Collections.IEnumerator CallServer2(string url){
            
            var www = new WWW(url);
            Count++;

            float SendTime = Time.time;
            isReceived = true;

            while (!www.isDone)
            {
                // Time.time is scaled game time, so a changed timeScale stretches or shrinks the
                // timeout; a send at 5.0 s with OutTime 20 gives up at 25.0 s.
                if (Time.time >= SendTime+OutTime)
                {
                    isReceived = false;
                    break;
                }
                yield return null;
            }
            Debug.Log("OK");
            if (www.isDone )
            {
                try
                {
                    //没必要异常处理
                }
                catch (Exception e)
                {
                    Debug.Log("[WWW Error]: " + e.Message + "! [MSG]: ");
                    isReceived = false;
                }
            }

            if (www.error != null || !www.isDone)
            {
                isReceived = false;
            }


            Debug.Log("-- WWW : " + www.text);
            if (isReceived){
                HandleData(www.text);
            }
            else
            {
                CallOver();
            }
            // This is reached only if the coroutine runs to its end, so a stopped coroutine leaves
            // Count raised.
            Count--;

            www.Dispose();
            www = null;
        }
        public void HandleData(string resultStr){
            if(OnCallOver!=null)
                OnCallOver(resultStr);
        }

        protected virtual void CallOver()
        {
            if (OnCallOver != null)
                OnCallOver(string.Empty);
        }
        public virtual void Close()
        {
            Destroy(this);
        }
    }
}
