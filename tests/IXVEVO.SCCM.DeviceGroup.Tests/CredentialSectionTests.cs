/*
 * Checks credential view models through reflection, so one set of tests covers every credential
 * kind. Each row of Sections pairs a view model type with the name of its secret property. The
 * nested Section helper builds the view model without a parent and finds the stored-setting type
 * from its base class. It loads a blank stored setting through SetCredential, then drives
 * SettingEnabled and the secret and reads back IsChanged, EmptyOK, IsValid and the setting
 * produced by GetChangedSetting. Every test must load before it changes anything, which the
 * constructor does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXVEVO.SCCM.DeviceGroup.ViewModel.Credential;
using Xunit;

namespace IXVEVO.SCCM.DeviceGroup.Tests
{
    public class CredentialSectionTests
    {
        /// <summary>
        /// Each type must derive from a generic base whose first type argument is its stored
        /// setting, and the name must be a public settable string property on that type.
        /// </summary>
        public static IEnumerable<object[]> Sections()
        {
            yield return new object[] { typeof(SnmpV1ReadCommunityCredentialVM), "ReadCommPassword" };
            yield return new object[] { typeof(SnmpV1ReadWriteCommunityCredentialVM), "ReadWriteCommPassword" };
            yield return new object[] { typeof(EWSCredentialVM), "EWSPassword" };
            yield return new object[] { typeof(FileSystemCredentialVM), "FilePassword" };
            yield return new object[] { typeof(PJLCredentialVM), "PJLPassword" };
            yield return new object[] { typeof(BootLoaderCredentialVM), "BootPassword" };
        }

        [Theory]
        [MemberData(nameof(Sections))]
        public void SwitchedOnWithANewSecretIsSentAsUpdated(Type type, string secretProperty)
        {
            Section section = new Section(type, secretProperty, false);
            section.Enabled = true;
            // The stored setting was off, so enabling it and typing a secret makes the section
            // changed, and it sends the updated flag true with the typed text.
            section.Secret = "s3cret";

            Assert.True(section.IsChanged());
            Assert.Equal(Tuple.Create(true, "s3cret"), section.Send());
        }

        [Theory]
        [MemberData(nameof(Sections))]
        public void OnlyANewlySwitchedOnSectionNeedsASecret(Type type, string secretProperty)
        {
            Section switchedOn = new Section(type, secretProperty, false);
            switchedOn.Enabled = true;
            Assert.False(switchedOn.EmptyOK());

            // A section that was already on when loaded accepts an empty secret, because the
            // service sends the stored secret blank.
            Assert.True(new Section(type, secretProperty, true).EmptyOK());
        }

        [Theory]
        [MemberData(nameof(Sections))]
        public void SwitchedOffIsSentAsUpdatedWithTheSecretCleared(Type type, string secretProperty)
        {
            Section section = new Section(type, secretProperty, true);
            // Text is typed first so the test shows that switching off sends an empty secret
            // whatever was entered.
            section.Secret = "typed";
            section.Enabled = false;

            Assert.True(section.IsChanged());
            Assert.Equal(Tuple.Create(true, ""), section.Send());
        }

        [Theory]
        [MemberData(nameof(Sections))]
        public void ReloadedSettingsDropAnEntryTheViewRejected(Type type, string secretProperty)
        {
            Section section = new Section(type, secretProperty, false);
            section.Enabled = true;
            // Invokes the per-type notify method by its name as spelled, passing false to mark the
            // entry rejected; reloading then has to restore IsValid.
            section.Call("Notify" + secretProperty + "Validaton", false);
            Assert.False(section.IsValid);

            section.Load(true);
            Assert.True(section.IsValid);
        }

        /// <summary>
        /// One section with no parent, loaded as the service sends it (secret blank), driven
        /// through the members all sections share; the fields of what it sends are found by name.
        /// </summary>
        private sealed class Section
        {
            private readonly object _vm;
            private readonly PropertyInfo _secret;
            private readonly Type _setting;

            public Section(Type type, string secretProperty, bool storedOn)
            {
                // The single null argument fills the constructor's one parameter, so the view
                // model has no parent.
                _vm = Activator.CreateInstance(type, new object[] { null });
                _secret = type.GetProperty(secretProperty);
                // GetGenericArguments on a non-generic base returns an empty array, so indexing it
                // throws for a type that breaks this layout.
                _setting = type.BaseType.GetGenericArguments()[0];
                Load(storedOn);
            }

            public void Load(bool storedOn)
            {
                object stored = Activator.CreateInstance(_setting);
                // Field uses Single, so the setting must have exactly one bool field ending in
                // "Set" and exactly one string field, or InvalidOperationException is thrown.
                Field(f => f.FieldType == typeof(bool) && f.Name.EndsWith("Set")).SetValue(stored, storedOn);
                Field(f => f.FieldType == typeof(string)).SetValue(stored, "");
                Call("SetCredential", stored);
            }

            public bool Enabled
            {
                set { _vm.GetType().GetProperty("SettingEnabled").SetValue(_vm, value); }
            }

            public string Secret
            {
                set { _secret.SetValue(_vm, value); }
            }

            public bool IsValid
            {
                get { return (bool)_vm.GetType().GetProperty("IsValid").GetValue(_vm); }
            }

            public bool IsChanged()
            {
                return (bool)Call("IsChanged");
            }

            public bool EmptyOK()
            {
                return (bool)Call("EmptyOK");
            }

            /// <summary>
            /// The updated flag and the secret of the setting that the section sends.
            /// </summary>
            public Tuple<bool, string> Send()
            {
                object sent = Call("GetChangedSetting");
                // The updated flag is found by the "Updated" name suffix, and the one string field
                // is read back as the secret.
                return Tuple.Create((bool)Field(f => f.Name.EndsWith("Updated")).GetValue(sent),
                    (string)Field(f => f.FieldType == typeof(string)).GetValue(sent));
            }

            private FieldInfo Field(Func<FieldInfo, bool> match)
            {
                return _setting.GetFields().Single(match);
            }

            public object Call(string method, params object[] args)
            {
                // GetMethod by name alone throws AmbiguousMatchException if the name is
                // overloaded, and Invoke wraps anything the method throws in
                // TargetInvocationException.
                return _vm.GetType().GetMethod(method).Invoke(_vm, args);
            }
        }
    }
}
