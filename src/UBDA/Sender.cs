/*
 * Defines a three-level message and a static event that broadcasts it to listeners registered with
 * Listen. The static SendError helpers build a one-off message, while Lv2 and Lv3 keep one Msg per
 * instance and resend it.
 */
using System;

namespace UBDA
{
    /// <summary>
    /// 自定义数据格式
    /// </summary>
    public class Msg
    {
        public string lv1e;
        public string lv1c;

        public string lv2e;
        public string lv2c;

        public string lv3e;
        public string lv3c;
    }
    public class Sender
    {
        public Msg msg;

        private static event Action<Msg> onUbdaEventSend;
        /// <summary>
        /// Adding the same handler twice makes it receive each message twice; each removal takes
        /// away one copy.
        /// </summary>
        public static void Listen(bool isOn, Action<Msg> handler)
        {
            if (isOn)
            {
                onUbdaEventSend += handler;
            }
            else
            {
                onUbdaEventSend -= handler;
            }
        }
        /// <summary>
        /// 发送错误，示例的错误格式
        /// </summary>
        /// <param name="lv3"></param>
        public static void SendError(string lv3)
        {
            // Uses "Error" for both the first and second levels.
            SendError("Error", lv3);
        }
        public static void SendError(string lv2, string lv3)
        {
            SendMsg(new Msg()
            {
                lv1e = "Error",
                lv2e = lv2,
                lv3e = lv3,

                lv1c = "Error",
                lv2c = lv2,
                lv3c = lv3,
            });
        }
        protected static void SendMsg(Msg msg)
        {
            try
            {
                // An exception from one handler stops the remaining handlers from running for that
                // message and is passed on to Console.Error.
                onUbdaEventSend?.Invoke(msg);
            }
            catch (Exception _exp)
            {
                Console.Error(_exp);
            }
        }
    }

    public class Lv2 : Sender
    {
        //封装成非静态，方便进行数据缓存
        public Lv2(string lv1e, string lv2e, string lv1c, string lv2c)
        {
            this.msg = new Msg()
            {
                lv1e = lv1e,
                lv2e = lv2e,

                lv1c = lv1c,
                lv2c = lv2c,
            };
        }

        public void Send(object lv3)
        {
            // The same Msg object is reused, so a handler that keeps it sees lv3 change on the
            // next Send; null becomes an empty string, and 5 becomes "5".
            msg.lv3c = msg.lv3e = lv3 + "";
            SendMsg(msg);
        }
    }
    public class Lv3 : Sender
    {
        //封装成非静态，方便进行数据缓存
        public Lv3(string lv1e, string lv2e, string lv3e, string lv1c, string lv2c, string lv3c)
        {
            this.msg = new Msg()
            {
                lv1e = lv1e,
                lv2e = lv2e,
                lv3e = lv3e,

                lv1c = lv1c,
                lv2c = lv2c,
                lv3c = lv3c,
            };
        }

        public void Send()
        {
            SendMsg(msg);
        }
    }
}
