/*
 * Sends game HTTP requests one at a time. Get and Post build a URL from the host and the module
 * and action names, pack the call into a RequestParam and append it to a static queue.
 * TryRequestNext starts the head of that queue only when no request is current. Each request runs
 * as a coroutine on a UIRoot found in the scene. There DoRequest builds a form or query string,
 * attaches cookies, waits for completion, parses the JSON reply into HttpResult<T> and routes it
 * to the success, error or login handling. RunOne wraps that coroutine so that, however it ends,
 * the current slot is freed and the next queued request starts; the file also holds loading
 * indicators, the reply envelope and a PlayerPrefs-backed storage helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using HTTP;

/// <summary>
/// HTTP 客户端
/// </summary>
public class Http
{
    public delegate void HttpRequestErrorCallback(string message);
    public delegate void HttpRequestFailCallback(string message);
    /// <summary>
    /// Receives the results field of a successful reply, typed as the T that DoRequest deserializes
    /// HttpResult&lt;T&gt; with.
    /// </summary>
    public delegate void HttpRequestSuccCallback<T>(T result);
    
    private static string SECURITY_TOKEN_KEY = "authenticity_token";

    private static string URL_TEMPLATE_FOR_MODUEL = "https://{0}/{1}{2}{3}";

    public enum Method { 
        Get,
        Post,
    };


    // 未完成请求队列
    private static List<RequestParam> _requestQueue = new List<RequestParam>();
    private static float? _timeOut = null;
    /// <summary>
    /// Static, so every caller shares one value; it is set only through SetSecurityToken.
    /// </summary>
    private static string _securityToken;
    /// <summary>
    /// Read through the session property; when it is non-null, DoRequest puts it in the Cookie
    /// header ahead of the fixed session-data pair.
    /// </summary>
    public static string _session;
    
    /// <summary>
    /// Set by HttpLoadingCtrl.Awake; DoRequest calls ShowLoading on it only for requests that carry
    /// a YXPage.
    /// </summary>
    public HttpLoadingCtrl loadingCtrl;
    
    /// <summary>
    /// Fills the first slot of URL_TEMPLATE_FOR_MODUEL in both Get and Post; its trailing slash
    /// separates it from the module name.
    /// </summary>
    public string host = "203.0.113.9:80/selbevex/";
    public string hostAndwp = "203.0.113.9:8088/selbevex/";

    /// <summary>
    /// Seconds HttpLoadingCtrl waits before its label becomes visible, passed as the delay to
    /// ShowLoading.
    /// </summary>
    public float loadingDisplayDelay = 2f;

    /// <summary>
    /// Looked up anew on every access. Http is a plain class and cannot run coroutines itself, so
    /// request coroutines are started on whichever UIRoot the scene holds.
    /// </summary>
    public MonoBehaviour coroutineTarget
    {
        get { return UnityEngine.Object.FindObjectOfType<UIRoot>(); }
    }

    public string securityToken
    {
        get { return _securityToken; }
    }

    public string session
    {
        get { return _session; }
    }

    /// <summary>
    /// The request whose coroutine is running; null lets TryRequestNext start another. It is
    /// cleared by RunOne, StopAllLoad, CommonErrorHalder and several exits inside DoRequest.
    /// </summary>
    private static RequestParam _currRequest;

    private static Action _OnOneLoadFinishedBefore;
    /// <summary>
    /// DoRequest calls _OnOneLoadFinished first and then _OnOneLoadFinishedBefore, both after the
    /// last queued request succeeds and after a parse error that has an errCallback.
    /// </summary>
    private static Action _OnOneLoadFinished;

    /// <summary>
    /// Incremented by Get, Post and the login handler, and reset to zero by DoRequest at the start
    /// of each request and by StopAllLoad.
    /// </summary>
    private static int requestCount = 0;
    
    /// <summary>
    /// Counts waiting requests plus the running one; two queued and one current gives 3.
    /// </summary>
    public static int queueSize() {
        return _requestQueue == null? 0 : 
            (_requestQueue.Count + (_currRequest == null ? 0 : 1));
    }

    /// <summary>
    /// After a parse error, DoRequest waits frame by frame until _OnOneLoadFinished is set, so that
    /// callback should be registered before requests go out.
    /// </summary>
    public static void SetOnOneLoadFinishedBeforeFunc(Action func){
        _OnOneLoadFinishedBefore = func;
    }
    public static void SetOnOneLoadFinishedFunc(Action func){
        _OnOneLoadFinished = func;
    }
    /// <summary>
    /// Queues a GET, whose parameters DoRequest appends to the URL as a query string. No timeout is
    /// passed, so DoRequest falls back to 15 seconds, and RequestParam's default 0.3 s wait
    /// applies.
    /// </summary>
    public static void Get<T>(string moduelName, string actionName, 
        Dictionary<string, object> paramsDic,
        HttpRequestSuccCallback<T> succCallback = null, 
        HttpRequestFailCallback failCallback = null,
        HttpRequestErrorCallback errCallback = null)
    {
        ++requestCount;
        // RequestParam stores the arguments in DoRequest's parameter order so TryRequestNext can
        // invoke it by reflection.
        _requestQueue.Add(new RequestParam(
            typeof(T), 
            RequestType.JSON, 
            Method.Get, 
            string.Format(URL_TEMPLATE_FOR_MODUEL, Instance().host, moduelName,
                          string.IsNullOrEmpty(moduelName) || string.IsNullOrEmpty(actionName)? 
                          string.Empty : "/" ,actionName), 
            paramsDic, 
            succCallback, 
            failCallback,
            errCallback,
            false,
            null
            ));

        // Starts this request at once only when nothing else is running; otherwise it waits its
        // turn in the queue.
        TryRequestNext();
    }

    /// <summary>
    /// When fromNet is false and NativeStorage holds a value under cacheKey, that value goes to
    /// succCallback synchronously, before this method returns. Otherwise a Get is queued, and its
    /// result is stored under cacheKey before succCallback runs.
    /// </summary>
    public static void GetCacheOrRequest<T>(string moduelName, string actionName,
        Dictionary<string, object> paramsDic, string cacheKey, bool fromNet, 
        HttpRequestSuccCallback<T> succCallback = null,
        HttpRequestFailCallback failCallback = null, 
        HttpRequestErrorCallback errCallback = null)
    {
        P.Log(string.Format("----------------\nHttp.GetCacheOrRequest({0}, {1}): \ncache:{2},{3}", 
                            moduelName, actionName, cacheKey, fromNet));
        // Stays default (null for reference types) when fromNet is true, which forces the network
        // path below.
        T cacheResult = default(T);
        if (!fromNet)
        {
            cacheResult = NativeStorage.GetObject<T>(cacheKey);
        }
        if (cacheResult != null)
        {
            P.Log("Cache Existed!\n");

            succCallback(cacheResult);
        }
        else
        {
            P.Log("Cache NOT Existed!\n");

            // 从网络请求，成功后存入缓存再回调
            Get<T>(moduelName, actionName, paramsDic, result =>
            {
                // PutObject stores nothing for a null result, so a success without results leaves
                // the cache as it was.
                NativeStorage.PutObject(cacheKey, result);
                if (succCallback != null)
                {
                    succCallback(result);
                }
            }, failCallback, errCallback);
        }
    }

    /// <summary>
    /// 发送Post类型请求
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="moduelName">模块名称.</param>
    /// <param name="actionName">动作名称.</param>
    /// <param name="paramsDic">参数集合.</param>
    /// <param name="succCallback">请求成功回调方法.</param>
    /// <param name="failCallback">请求失败回调方法（仅在请求返回result非0时触发）.</param>
    /// <param name="errCallback">请求错误回调方法（通信异常——服务器没有响应或通信失败）.</param>
    public static void Post<T>(
        string moduelName, string actionName, 
        Dictionary<string, object> paramsDic,
        HttpRequestSuccCallback<T> succCallback = null, 
        HttpRequestFailCallback failCallback = null,
        HttpRequestErrorCallback errCallback = null, 
        bool useCache = false, float? timeOut = null,
        float waitTime = 0.3f, YXPage yxPage = null)
    {
        ++requestCount;
        // Unlike Get, this carries useCache, timeOut, waitTime and yxPage through, and DoRequest
        // sends paramsDic as form fields.
        _requestQueue.Add(new RequestParam(
            typeof(T), 
            RequestType.JSON, 
            Method.Post,
            string.Format(URL_TEMPLATE_FOR_MODUEL, Instance().host, moduelName,
                          string.IsNullOrEmpty(moduelName) || string.IsNullOrEmpty(actionName)? 
                          string.Empty : "/" ,actionName),
            paramsDic, succCallback, failCallback,
            errCallback, useCache, timeOut, waitTime, yxPage
            ));

        TryRequestNext();
    }

    public static void SetSecurityToken(string token)
    {
        _securityToken = token;
    }

    /// <summary>
    /// 停止所有HTTP请求.
    /// </summary>
    public static void StopAllLoad()
    {
        // Drops the waiting requests; a coroutine already running is not stopped and still fires
        // its callbacks.
        _requestQueue.Clear();
        // Freeing the slot lets the next Get or Post start at once, even while the earlier
        // coroutine is still finishing.
        _currRequest = null;
        requestCount = 0;
    }

    /// <summary>
    /// Starts something only when the queue is non-empty and no request is current, so requests
    /// from the queue run one after another.
    /// </summary>
    private static void TryRequestNext()
    {
        if (_requestQueue.Count > 0 && _currRequest == null)
        {
            P.Log("TryRequestNext");
            _currRequest = _requestQueue[0];
            _requestQueue.RemoveAt(0);
            // DoRequest is generic over a result type known here only at run time, so it is closed
            // with MakeGenericMethod. Invoking it with the stored args only creates the iterator;
            // nothing runs until the coroutine steps it.
            var mi = typeof(Http).GetMethod("DoRequest");
            var mi2 = mi.MakeGenericMethod(_currRequest.resultType);
            // RunOne wraps the iterator so the queue advances however DoRequest ends.
            Instance().coroutineTarget.StartCoroutine(RunOne(_currRequest, (IEnumerator) mi2.Invoke(null, _currRequest.args)));
        }

    }

    // 一个请求结束（无论成功、失败或异常）后开始队列中的下一个
    private static IEnumerator RunOne(RequestParam param, IEnumerator request)
    {
        // Steps the inner iterator by hand because C# forbids yield inside a try that has a catch.
        // An exception thrown by DoRequest, including a rethrown transport error, is logged and
        // ends the loop rather than stopping the queue.
        while (true)
        {
            try
            {
                if (!request.MoveNext())
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                break;
            }
            // Passes each yielded value (a WaitForSeconds, or a bool while polling) on to Unity,
            // so the inner waits still take effect.
            yield return request.Current;
        }
        // Clears the slot only if it still belongs to this request. After StopAllLoad, or an early
        // clear inside DoRequest, another request may already hold it, and clearing it would let a
        // second one start alongside.
        if (_currRequest == param)
        {
            _currRequest = null;
        }
        TryRequestNext();
    }
        

    /// <summary>
    /// Runs one request. It waits waitTime, drops the request if its page is no longer current,
    /// builds a POST form or GET query, sends it with cookies, polls until done and branches on
    /// response_code. It must stay public because TryRequestNext and TryAgain find it by name with
    /// GetMethod, and its parameters must keep RequestParam.args order.
    /// </summary>
    public static IEnumerator DoRequest<T>(
        Method method, RequestType requestType, string url, 
        Dictionary<string, object> paramsDic, 
        HttpRequestSuccCallback<T> succCallback, 
        HttpRequestFailCallback failCallback,
        HttpRequestErrorCallback errCallback = null,
        bool useCache = false, float? timeOut = null,
        float waitTime = 0.3f, YXPage yxPage = null)
        where T : ResultModel
    {
        requestCount = 0;
        // The wait comes first, so a page change during it is caught by the check below.
        yield return new WaitForSeconds(waitTime);
        P.Log("DoRequest When timeOut = " + timeOut);
        P.Log("DoRequest When waitTime = " + waitTime);
        P.Log("DoRequest When yxPage = " + yxPage);
        if (yxPage!=null)
        {
            P.Log("DoRequest When yxPage.name = " + yxPage.name);
            // A request tied to a YXPage is dropped without any callback when that page has no
            // name or is no longer the current page. It frees the slot itself, and RunOne then
            // starts the next request.
            if (yxPage.name == null || yxPage.name != YXFrame.Instanse().GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetPage().name)
            {
                _currRequest = null;
                yield break;
            }
            else
            {
                // Passes empty text; the controller activates at once but keeps its label
                // transparent until loadingDisplayDelay has elapsed.
                Instance().loadingCtrl.ShowLoading("", Instance().loadingDisplayDelay);
            }
        }
        
        // Stays null for GET, which leaves the form-less Request in place below.
        WWWForm form = null;
        if (method == Method.Post)
        {
            form = new WWWForm();
        }

        // A null dictionary is treated as no parameters.
        if (paramsDic == null)
        {
            paramsDic = new Dictionary<string, object>();
        }

        foreach (var item in paramsDic.Keys)
        {
            string formKey = item;

            if (method == Method.Post)
            {
                // Each value is sent through ToString, so a null value in the dictionary throws
                // NullReferenceException.
                form.AddField(formKey, paramsDic[item].ToString());
            }
            else
            {
                url += url.IndexOf("?") > -1? "&" : "?";
                url += string.Format("{0}={1}", formKey, paramsDic[item].ToString());
            }
        }

        P.Log("url ----------->" + url);
        P.Log("timeOut ------->" + timeOut);

        HTTP.Request request = new HTTP.Request(requestType.ToString(), url);

        if (useCache)
        {
            request = new HTTP.Request(requestType.ToString(), url, Cache.Instanse().Allowed);
        }

        // Defaults to 15 seconds. It is assigned after every Request constructor below, so the
        // final Request object carries it.
        float? timef = 15.0f;
        if (timeOut != null)
        {
            timef = timeOut;
            request.Timeout = (float)timeOut;
        }

        if (form != null)
        {
            request = new HTTP.Request(requestType.ToString(), url, form);
        }

        request.Timeout = timef;

        // The session-data pair is always sent. The session pair is put in front of it only once
        // _session is set, giving "session=…;data=…" instead of "data=…".
        if (Instance().session != null) {
            request.AddHeader("Cookie", Defines.COOKIE_KEY_SSESION + "=" + Instance().session + ";"+ Defines.COOKIE_KEY_SSESION_DATA + "=" + Defines.COOKIE_KEY_SSESION_DATA_V);
        } else {
            request.AddHeader("Cookie", Defines.COOKIE_KEY_SSESION_DATA + "=" + Defines.COOKIE_KEY_SSESION_DATA_V);
        }

        request.Send();

        // Yielding a plain value makes Unity resume on the next frame, so this checks once per
        // frame.
        while (!request.isDone) {
            yield return request.isDone;
        }

        // A transport exception (no reply, or the timeout) goes to errCallback and is then
        // rethrown, which ends the coroutine; RunOne clears _currRequest and starts the next.
        if (request.exception != null)
        {
            if (errCallback != null)
            {
                errCallback(request.exception.Message);
            }
            throw request.exception;
        }
        else
        {
            // With no exception, a response is expected here; the final else handles its absence.
            if (request.response != null)
            {
                HttpResult<T> res = null;
    
                string message = null;
                Exception parseException = null;
                // The error path below yields, and a yield cannot sit inside a catch, so the
                // exception is kept in a variable. JSON such as the text null deserializes to a
                // null res without throwing.
                try
                {
                    res = JsonConvert.DeserializeObject<HttpResult<T>>(request.response.Text);

                }
                catch (Exception e)
                {
                    parseException = e;
                }

                // On a parse failure, errCallback gets the exception text. Only when errCallback
                // exists are the slot freed and the finish callbacks fired, and that path first
                // waits until _OnOneLoadFinished has been set.
                if (parseException != null)
                {
                    P.Log(parseException.ToString());
                    if (errCallback != null)
                    {
                        errCallback(parseException.ToString());
                        CommonErrorHalder(url, parseException.ToString());
                        
                        while(_OnOneLoadFinished == null){
                            P.Log("Wait...");
                            yield return new WaitForSeconds(0);
                        }
                        _OnOneLoadFinished();
                        if (_OnOneLoadFinishedBefore != null)
                        {
                            _OnOneLoadFinishedBefore();
                        }

                    }

                    yield break;

                }

                if (res != null) {
                    message = res.msg;
                }

                // A NEED_AUTH code sends the user to the login page unless it is already open.
                // When it is already open, the request waits 1.5 s and then falls through to the
                // success path below.
                if (res != null && res.response_code == (int)HttpResult<T>.ResType.NEED_AUTH)
                {
                    if(YXFrame.Instanse().GetCurrmentPagePath() != "Login/LoginPage")
                    {
                        EventDelegate.Callback func = null;
                        // Executing the event straight after adding this handler runs it and opens
                        // the login page. The handler removes itself, so later executions of the
                        // event do not repeat the switch.
                        func = () =>
                        {
                            YXFrame.Instanse().ToPage("Login/LoginPage", null);
                            ++requestCount;

                            EventDelegate.Remove(Statics.EVENT_INPUT_USER_ACCOUNT_SUCCESSFUL, func);
                        };
                        EventDelegate.Add(Statics.EVENT_INPUT_USER_ACCOUNT_SUCCESSFUL, func);
                        EventDelegate.Execute(Statics.EVENT_INPUT_USER_ACCOUNT_SUCCESSFUL);
                        UserAccountInformation.isLogin = false;

                        // Blanks the session stored under KEY_NAME_UACCOUNT_SESSION; the request
                        // then ends with no callback, and RunOne moves on.
                        NativeStorage.Put(Statics.KEY_NAME_UACCOUNT_SESSION, "");
                        yield break;
                    }
                    yield return new WaitForSeconds(1.5f);
                }
                else if (res != null && res.response_code != (int)HttpResult<T>.ResType.SUCCESS)
                {
                    // Any code other than SUCCESS or NEED_AUTH ends with errCallback receiving the
                    // server's msg, or the raw body when msg is null.
                    string log = string.Format("[HTTP ERROR] !SUCCESS {0}, {1}", url, request.response.Text);
                    P.LogError(log);
                    if (errCallback != null)
                    {
                        errCallback(message ?? request.response.Text);
                    }

                    yield break;
                }
                else if(res == null)
                {
                    // A body that parses to null reaches errCallback with the raw text embedded in
                    // the message.
                    string errorMessage = String.Concat("后端没有返回json格式的数据:\n {", request.response.Text, "}");
                    P.LogError(errorMessage);
                    if (errCallback != null)
                    {
                        errCallback(errorMessage);
                    }
                    yield break;
                }

                // By here res is non-null: either a SUCCESS reply or a NEED_AUTH reply that
                // arrived while the login page was open.
                T result = null;
                if (res != null)
                {
                    result = res.results;
                }
                
                
                if (succCallback != null) {
                    succCallback(result);
                }
                // Logs at most the first 50 characters of the body.
                string log2 = string.Format("[HTTP SUCCESS] {0} {1}", url, request.response.Text.Length > 50? request.response.Text.Substring(0, 50) : request.response.Text);
                P.Log(log2);
                // RunOne clears _currRequest and starts the next request once this one ends.

                if (_requestQueue.Count == 0)
                {
                    // Fires only when nothing is left waiting, so a batch of queued requests
                    // triggers the finish callbacks once, after the last success.
                    _OnOneLoadFinished();
                    if(_OnOneLoadFinishedBefore != null)
                    {
                        _OnOneLoadFinishedBefore();
                    }
                }

                yield break;
            }
            else
            {
                {
                    // Reached when the request completed with neither an exception nor a response;
                    // errCallback gets the failure text.
                    string log = string.Format("[HTTP FAILED] {0} {1}", url, request.response == null ? "Empty Response" : request.response.Text);
                    P.LogError(log);
                    if (errCallback != null)
                    {
                        errCallback(String.Concat("没有收到后端返回值! Http 错误信息(" ,log , request.response == null ? "Empty Response" : request.response.Text , ")"));
                    }
                }
            }
        }

        // Frees the slot on the no-response path; RunOne also clears it when the coroutine ends,
        // if the slot still matches.
        _currRequest = null;
    }


    private static void CommonFailedHalder(string url, string msg)
    {
        P.Log(string.Format("[HTTP FAILED] {0}: {1}", url, msg));
    }

    private static void CommonErrorHalder(string url, string msg)
    {
        // Frees the running slot so TryRequestNext can start the next request.
        _currRequest = null;
    }

    private static List<string> needToUpdateSessionTimeOUT;
    private static bool isSessionTimeOut = false;
    /// <summary>
    /// Restarts DoRequest for the current request with its stored args, and so the same callbacks.
    /// It is not wrapped in RunOne, so its end does not advance the queue, and it needs
    /// _currRequest to be non-null.
    /// </summary>
    private static void TryAgain()
    {
        var mi = typeof(Http).GetMethod("DoRequest");
        var mi2 = mi.MakeGenericMethod(_currRequest.resultType);
        Instance().coroutineTarget.StartCoroutine((IEnumerator)mi2.Invoke(null, _currRequest.args));
    }
    private static string newSession = null;


    private static Http _instance;

    /// <summary>
    /// Creates one shared Http on first use; the static methods read its instance fields, such as
    /// host, loadingCtrl and loadingDisplayDelay.
    /// </summary>
    public static Http Instance()
    {
        if (_instance == null)
        {
            _instance = new Http();
        }

        return _instance;
    }

}

#region Http Request Param
/// <summary>
/// Captures a queued call as its result type plus an argument array, which TryRequestNext passes to
/// the closed DoRequest&lt;T&gt; by reflection.
/// </summary>
public class RequestParam
{
    public Type resultType;
    public object[] args;

    public RequestParam(Type resultType, 
        RequestType requestType, 
        Http.Method method, 
        string url,
         Dictionary<string, object> paramsDic, 
        object succCallback, 
        object failCallback,
        object errCallback, 
        bool cacheKey, 
        float? timeOut,
        float waitTime = 0.3f, YXPage yxPage = null)
    {
        this.resultType = resultType;
        // The order must match DoRequest's parameters exactly. The bool cacheKey lands in
        // useCache, and each callback must be the delegate type for resultType, or the reflective
        // Invoke throws an argument error.
        this.args = new object[] { method, requestType, url, paramsDic, succCallback, failCallback, errCallback, cacheKey, timeOut, waitTime, yxPage };
    }
}
#endregion

/// <summary>
/// Loading overlay that spins the loading object and cycles a label of up to three ideographic full
/// stops. After 15 seconds shown, it posts a network message box and hides itself.
/// </summary>
public class HttpLoading : MonoBehaviour
{
    public UILabel infoLabel;
    public UILabel textLabel;
    public GameObject loading;
    private float timeOut;


    private int frameCount = 0;
    private float timeElasped = 0f;
    private int frameIndex = 0;

    private List<GameObject> cloudList = new List<GameObject>();
    private List<Vector3> posList = new List<Vector3>();
    private float topY = 220f;
    private float bottomY = -220f;


    private string symbol = string.Empty;

    int animationFPS = 30;
    int frameLen = 10;

    List<Texture2D> chickTextureList = new List<Texture2D>();


    void Start()
    {
        timeOut = 15f;
    }

    /// <summary>
    /// Resets the countdown and text on every call, even when already visible, so a repeated show
    /// extends the 15-second timeout.
    /// </summary>
    public void show(string txt = null)
    {
        Reset();
        infoLabel.text = txt;
        if (this.gameObject.activeSelf)
        {
        	return;
        }

        NGUITools.SetActive(this.gameObject, true);
    }


    public void hide()
    {
        Reset();
        NGUITools.SetActive(this.gameObject, false);
    }

    public bool isShow {
        get { 
            return this.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Once a cloud falls below bottomY it is moved back to topY before this step's shift, so
    /// clouds scroll downward in a loop.
    /// </summary>
    private void moveCloud(GameObject go, float deltaSpeed)
    {
        if (go.transform.localPosition.y < bottomY)
        {
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, topY, go.transform.localPosition.z);
        }

        go.transform.localPosition -= new Vector3(0, deltaSpeed, 0);
    }
    private void Reset()
    {
        frameCount = 0;
        // Refilling timeOut is what restarts the countdown that Update runs.
        timeOut = 15f;
        symbol = string.Empty;
        textLabel.text = string.Empty;
        frameIndex = 0;

        loading.transform.localEulerAngles = Vector3.zero;
    }

    void Update()
    {
        // Counts down by frame time. Once timeOut goes negative, the overlay shows the message and
        // hides, and hide's Reset refills the timer for the next show.
        if (timeOut >= 0)
        {
            timeOut -= Time.deltaTime;
        }
        else
        {
            YXFrame.Instanse().ShowMsgBox("网络不通畅");
            hide();
        }
        // Every ninth frame adds one stop, and after three the next step clears them: "", "。",
        // "。。", "。。。", "".
        if (++frameCount % 9 == 0)
        {
            if (symbol.Length < 3)
            {
                symbol += "。";
            }
            else
            {
                symbol = string.Empty;
            }
            textLabel.text = symbol;
        }

        // Turns by a fixed angle per frame rather than per second, so the spin speed follows the
        // frame rate.
        loading.transform.localEulerAngles += new Vector3(0, 0, -35);
    }
}
/// <summary>
/// Registers itself as Http's loading controller on Awake and shows a label after an optional
/// delay, counted down in Update.
/// </summary>
public class HttpLoadingCtrl : MonoBehaviour
{
    public UILabel textLabel;
    public UISprite textLabelBg;

    private float showTimeLeft;
    private string tempText;

    void Awake()
    {
        Http.Instance().loadingCtrl = this;
    }

    public void ShowLoading(string text, float delay)
    {
        Reset();
        NGUITools.SetActive(gameObject, true);

        // With a positive delay, the object becomes active at once but the text stays transparent
        // until Update has counted the delay down; with delay 2, the text appears after about two
        // seconds of frames.
        if (delay > 0)
        {
            tempText = text;
            showTimeLeft = delay;
        }
        else
        {
            DisplayText(text);
        }
    }

    public void HideLoading()
    {
        Reset();
        NGUITools.SetActive(gameObject, false);
    }

    private void Reset()
    {
        showTimeLeft = 0;
        tempText = string.Empty;
        textLabel.text = string.Empty;
        // Hides by alpha rather than by deactivating, so ShowLoading can activate the object while
        // the label stays invisible.
        textLabel.alpha = 0f;
        textLabelBg.alpha = 0f;
    }

    private void DisplayText(string text)
    {
        textLabel.text = text;
        textLabel.alpha = 255f;
        textLabelBg.alpha = 255f;
    }

    void Update()
    {
        // Zero means nothing is pending; the text appears on the frame the countdown reaches zero
        // or below.
        if (showTimeLeft > 0)
        {
            showTimeLeft -= Time.deltaTime;

            if (showTimeLeft <= 0)
            {
                DisplayText(tempText);
            }
        }
    }
}
#region Http Result
/// <summary>
/// JSON envelope every reply is parsed into. response_code picks DoRequest's branch, results
/// carries the payload, and msg is what errCallback receives for a non-success code.
/// </summary>
public class HttpResult<T>
{
    
    public enum ResType
    {
        SUCCESS = 0,
        FAILED = 2,
        NEED_AUTH = -2,
    }

    public int response_code;
    public T results;
    public string msg;
    public string error;
    

    /// <summary>
    /// Json.NET uses this parameterless constructor when deserializing replies.
    /// </summary>
    public HttpResult() { }
    public HttpResult(int result, T data, string err, string error)
    {
        this.response_code = result;
        this.results = data;
        this.msg = err;
        this.error = error;
    }
}
#endregion
/// <summary>
/// Wraps PlayerPrefs. Strings and JSON-serialized objects pass through TextEncrypt before they are
/// stored, while ints and floats are stored as they are; it also measures and clears a cache
/// directory on disk.
/// </summary>
public class NativeStorage
{
    /// <summary>
    /// Builds per-player keys: key "ResData_Hero" with player 7 becomes "ResData_Hero_7".
    /// </summary>
    private const string KEY_AND_PLAYER_ID = "{0}_{1}";
    public static void Put(string key, string value)
    {
        PlayerPrefs.SetString(key, TextEncrypt.EncryptString(value));
    }

    public static void Put(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void Put(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static string GetString(string key)
    {
        // Returns null for a missing key instead of decrypting a stored value.
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }

        return TextEncrypt.DecryptString(PlayerPrefs.GetString(key)) ;
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    /// <summary>
    /// 将C#对象保存到NativeStorage
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void PutObject(string key, object value)
    {
        // A null key or value stores nothing and leaves any earlier value in place.
        if (key == null || value == null)
        {
            return;
        }

        string jsonString = TextEncrypt.EncryptString(JsonConvert.SerializeObject(value));
        Debug.LogWarning(key);

        PlayerPrefs.SetString(key, jsonString);
    }
    /// <summary>
    /// 得到C#对象.
    /// </summary>
    /// <returns>The object.</returns>
    /// <param name="key">Key.</param>
    public static T GetObject<T>(string key)
    {
        String jsonString = PlayerPrefs.GetString(key);
        if (jsonString == null) {
            return default(T);
        }
    	return JsonConvert.DeserializeObject<T>(TextEncrypt.DecryptString(jsonString));
    }

    public static void PutObjectById(string key, object value, int playerId)
    {
        // A null key stores nothing; otherwise the player id is folded into the key through
        // KEY_AND_PLAYER_ID.
        if (key == null)
        {
            return;
        }
        PutObject(string.Format(KEY_AND_PLAYER_ID, key, playerId), value);
    }
    public static T GetObjectById<T>(string key, int playerId)
    {
        if (key == null)
        {
            return default(T);
        }

        return GetObject<T>(string.Format(KEY_AND_PLAYER_ID, key, playerId));
    }


    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void GetCacheSize(string path, out double fileSize)
    {
        fileSize = 0.0;
        long size = GetCacheSize(path);
        // Converts the byte total to megabytes: 3,145,728 bytes gives 3.0.
        fileSize = (double)size / 1024.0 / 1024.0;
    }
    /// <summary>
    /// 对某个文件或者文件夹 计算缓存大小
    /// </summary>
    /// <returns>单位 B</returns>
    /// <param name="path">Path.</param>
    public static long GetCacheSize(string path)
    {
        return NativeStorage.GetDirFileSize(path);
    }

    /// <summary>
    /// 得到某个文件夹的文件大小．
    /// </summary>
    /// <returns>文件大小.</returns>
    /// <param name="path">Path.</param>
    public static long GetDirFileSize(string path)
    {
        // A missing directory counts as zero bytes.
        if (!System.IO.Directory.Exists(path))
        {
            return 0;
        }

        long size = 0;
        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
        System.IO.DirectoryInfo[] subDir = dir.GetDirectories();
        if (subDir != null && subDir.Length > 0)
        {
            foreach (var item in subDir)
            {
                // Recurses into each subfolder and then adds the files directly in this folder, so
                // the total covers the whole tree.
                size += GetDirFileSize(path + "/" + item.Name);
            }
        }
        System.IO.FileInfo[] sub = dir.GetFiles();
        if (sub != null && sub.Length > 0)
        {
            foreach (var item in sub)
            {

                size += item.Length;
            }
        }
        return size;
    }

    /// <summary>
    /// 清除本游戏的缓存
    /// </summary>
    public static void ClearCache(string cachePath)
    {
        // Does nothing if the directory is absent; otherwise it empties the Cache singleton before
        // deleting the directory tree.
        if (!System.IO.Directory.Exists(cachePath))
        {
            return;
        }

        Cache.Instanse().DeleteAll();

        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(cachePath);
        //  是否为递归删除之类的东西，如果为真的话，表示递归删除
        dir.Delete(true);
    }
}

/// <summary>
/// Key names for NativeStorage entries; they are plain strings, so two features given the same name
/// would overwrite each other's stored data.
/// </summary>
public class NativeStorageKey
{
    /// <summary>
    /// APP 版本号
    /// </summary>
    public const string VERSION = "VERSION";

    #region Level
    /// <summary>
    /// 挑选的英雄角色形象
    /// </summary>
    public const string Level_SelectedHero = "Level_SelectedHero";
    #endregion

    #region Instance
    /// <summary>
    /// 挑选的英雄角色形象
    /// </summary>
    public const string Instance_SelectedHero = "Instance_SelectedHero";
    /// <summary>
    /// 挑选的形象的属性是否雄性
    /// </summary>
    public const string Instance_SelectedHero_Male = "Instance_SelectedHero_Male";
    #endregion
    #region Ladder
    /// <summary>
    /// 竞技场挑选的英雄角色形象
    /// </summary>
    public const string Ladder_SelectedHero = "Ladder_SelectedHero";
    /// <summary>
    /// 竞技场挑选的防守英雄
    /// </summary>
    public const string Ladder_DefendHero = "Ladder_DefendHero";
    #endregion

    #region Emerency Battle
    /// <summary>
    /// 紧急征集挑选的英雄角色形象
    /// </summary>
    public const string EmBattle_SelectedHero = "EmBattle_SelectedHero";
    #endregion

    #region Login
    /// <summary>
    /// 最后一次登录用户名
    /// </summary>
    public const string LOGIN_LAST_NAME = "Login_LastName";
    /// <summary>
    /// 最后一次登录密码
    /// </summary>
    public const string LOGIN_LAST_PWD = "Login_LastPWD";
    /// <summary>
    /// 最后一次登录登录区服
    /// </summary>
    public const string LOGIN_LAST_SRV = "Login_LastSRV";
    #endregion

    #region Resource
    public const string RES_DATA_VERSION = "ResData_Version";
    public const string RES_DATA_UNLOCK_FUNC = "ResData_UnlockFunc";
    public const string RES_DATA_CHARGE_ITEM = "ResData_ChargeItem";

    public const string RES_DATA_VIP = "ResData_Vip";

    public const string RES_DATA_VIP_BUFF = "ResData_VipBuff";
    public const string RES_DATA_SYS_PARAM = "ResData_SysParam";
    public const string RES_DATA_PLAYER_UPGRADE_REQ = "ResData_PlayerUpgradeReq";
    public const string RES_DATA_HERO_UPGRADE_REQ = "ResData_HeroUpgradeReq";
    public const string RES_DATA_COSER = "ResData_Coser";
    public const string RES_DATA_SKILL = "ResData_Skill";
    public const string RES_DATA_HERO = "ResData_Hero";
    private const string _RES_DATA_ITEM = "ResData_Item_{0}";
    public const string RES_DATA_LEVEL = "ResData_Level";
    public const string RES_DATA_QUEST = "ResData_Quest";
    public const string RES_DATA_COMBINE_FORMULAR = "ResData_CombineFormular";
    public const string RES_DATA_MAIL_READ = "ResData_MailRead";
    #endregion

    #region Tower
    /// <summary>
    /// 时空战阵挑选的英雄角色形象
    /// </summary>
    public const string Tower_EmBattle_SelectedHero = "TowerSelectedHero";
    #endregion

    #region Temple
    /// <summary>
    /// 时空神殿挑选的英雄角色形象
    /// </summary>
    public const string Temple_EmBattle_SelectedHero = "TempleSelectedHero";

	#endregion

    #region Barrage
    /// <summary>
    /// 弹幕开关
    /// </summary>
    public const string BARRAGE_SWITCH = "barrageSwith";
    #endregion

    #region Energy and Point
    /// <summary>
    /// 中午获得精力次数
    /// </summary>
    public const string ReceiveEnergy_Noon = "ReceiveEnergy_Noon";
    /// <summary>
    /// 下午获得精力次数
    /// </summary>
    public const string ReceiveEnergy_Afternoon = "ReceiveEnergy_Afternoon";  
    /// <summary>
    /// 早上刷新商店
    /// </summary>
    public const string RefreshShop_Morning = "RefreshShop_Morning";
    /// <summary>
    /// 晚上刷新商店
    /// </summary>
    public const string RefreshShop_Night = "RefreshShop_Night";
    /// <summary>
    /// 精力回满
    /// </summary>
    public const string EnergyReplyEnough = "EnergyReplyEnough";
    /// <summary>
    /// 点数回满
    /// </summary>
    public const string SkillPointReplyEnough = "SkillPointReplyEnough";
    #endregion

    #region Sound
    /// <summary>
    /// 声音开关按钮
    /// </summary>
    public const string SoundOpenOrClose = "SoundOpenOrClose";

    #endregion
}
