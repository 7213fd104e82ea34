/*
 * Runs a queue of step handlers one after another on a single background thread. AddStep and
 * ClearAllSteps change the queue under one lock. The worker dequeues under the same lock but calls
 * the handler outside it, so a step may add or clear steps without deadlock. The worker ends when
 * the queue is empty, or when StopDispatch or a newer StartDispatch replaces the thread field it
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Nova.Correct.FullScreen.NewCorrect
{
    /// <summary>
    /// 步骤信息：步骤值与处理函数，处理函数以本对象为sender调用
    /// </summary>
    public class StepInfo
    {
        #region 私有成员变量
        private object _stepValue;
        private EventHandler _stepProcedure;
        #endregion

        #region 公共属性
        public object StepValue
        {
            get { return _stepValue; }
            set { _stepValue = value; }
        }

        public EventHandler StepProcedure
        {
            get { return _stepProcedure; }
            set { _stepProcedure = value; }
        }
        #endregion
    }

    /// <summary>
    /// 步骤调度：按加入顺序在工作线程上执行排队的步骤；步骤中调用ClearAllSteps则结束本次执行
    /// </summary>
    public class StepDispatcher
    {
        #region 私有成员变量
        /// <summary>
        /// Static, so every dispatcher and every step share one folder value.
        /// </summary>
        private static string _strFileFloder = "";
        private readonly Queue<StepInfo> _steps = new Queue<StepInfo>();
        private readonly object _lock = new object();
        private Thread _dispatchThread;
        #endregion

        #region 公共属性
        /// <summary>
        /// 拍摄图像保存的文件夹
        /// </summary>
        public static string StrFileFloder
        {
            get { return _strFileFloder; }
            set { _strFileFloder = value; }
        }
        #endregion

        #region 公共方法
        public void AddStep(StepInfo stepInfo)
        {
            lock (_lock)
            {
                _steps.Enqueue(stepInfo);
            }
        }

        public void ClearAllSteps()
        {
            lock (_lock)
            {
                _steps.Clear();
            }
        }

        /// <summary>
        /// 在新的后台线程上依次执行队列中的步骤
        /// </summary>
        public void StartDispatch()
        {
            _dispatchThread = new Thread(Dispatch);
            _dispatchThread.IsBackground = true;
            _dispatchThread.Start();
        }

        /// <summary>
        /// 停止调度：正在执行的步骤结束后不再取下一个步骤
        /// </summary>
        public void StopDispatch()
        {
            ClearAllSteps();
            _dispatchThread = null;
        }
        #endregion

        #region 私有方法
        private void Dispatch()
        {
            Thread current = Thread.CurrentThread;
            // Checked on each turn, so StopDispatch (which sets null) or another StartDispatch
            // (which stores a new thread) ends this loop after its current step.
            while (_dispatchThread == current)
            {
                StepInfo stepInfo;
                lock (_lock)
                {
                    if (_steps.Count == 0)
                    {
                        // An empty queue ends the thread, so steps added after this need another
                        // StartDispatch.
                        return;
                    }
                    stepInfo = _steps.Dequeue();
                }
                // Called outside the lock so that the step can call AddStep or ClearAllSteps; the
                // StepInfo itself is passed as the sender.
                stepInfo.StepProcedure(stepInfo, EventArgs.Empty);
            }
        }
        #endregion
    }
}
