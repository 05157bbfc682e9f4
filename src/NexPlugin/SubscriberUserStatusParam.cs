/*
 * Holds a one-byte key with a byte list, copying the list on each set and get so callers and the
 * instance don't share it.
 */
namespace NexPlugin {
    using System.Collections.Generic;

    public class SubscriberUserStatusParam {
        internal byte key;
        internal List<byte> value;

        /// <summary>
        /// Starts from key 0 and an empty list.
        /// </summary>
        public SubscriberUserStatusParam() {
            this.Reset();
        }

        public void SetKey(byte key_) => this.key = key_;
        public byte GetKey() => this.key;
        /// <summary>
        /// A null argument throws here, since the list constructor needs a source.
        /// </summary>
        public void SetValue(List<byte> _value) => this.value = new List<byte>(_value);
        public List<byte> GetValue() => new List<byte>(this.value);
        public void Reset() {
            this.SetKey(0);
            this.SetValue(new List<byte>());
        }
        public void Trace() { }
        public override string ToString() => $"SubscriberUserStatusParam: (key={this.key}, value=({IEnumerableExtensions.JoinString(this.value)}))";
    }
}
