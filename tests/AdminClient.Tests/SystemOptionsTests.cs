using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BPAClientServices.Model;
using Castle.DynamicProxy;
using FennoRen.Bpa.BpaApi;
using OAuth2CCW;
using Xunit;

/// <summary>
/// System options with SMTP and OAuth2: the options model reads the server options, the
/// SMTP dialog's values are taken over and OK writes them back, where a new options model reads
/// them again. The server options are a property bag (any interface: properties keep their
/// values, interface-typed properties are bags themselves, lists are empty).
/// </summary>
public class SystemOptionsTests
{
    private class Bag : IInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static T Of<T>() => (T)Of(typeof(T));

        private static object Of(Type type) => Generator.CreateInterfaceProxyWithoutTarget(type, new Bag());

        public void Intercept(IInvocation invocation)
        {
            var name = invocation.Method.Name;
            var type = invocation.Method.ReturnType;
            if (name.StartsWith("set_"))
            {
                _values[name.Substring(4)] = invocation.Arguments[0];
                return;
            }
            var key = name.StartsWith("get_") ? name.Substring(4) : name;
            if (_values.TryGetValue(key, out var value))
            {
                invocation.ReturnValue = value;
            }
            else if (name == "GetEnumerator")
            {
                var item = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                var empty = Array.CreateInstance(item, 0);
                invocation.ReturnValue = typeof(IEnumerable<>).MakeGenericType(item).GetMethod("GetEnumerator").Invoke(empty, null);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                invocation.ReturnValue = Array.CreateInstance(type.GetGenericArguments()[0], 0);
            }
            else if (type.IsInterface && name.StartsWith("get_"))
            {
                invocation.ReturnValue = _values[key] = Of(type);
            }
            else if (type.IsValueType && type != typeof(void))
            {
                invocation.ReturnValue = Activator.CreateInstance(type);
            }
        }
    }

    private static SystemOptionsModel Open(IServerOptions options, Func<SystemOptionsSmtpModel, bool> editSmtp, Func<bool> save)
    {
        var weekWithMaintenance = Enumerable.Range(0, 336).Select(i => i == 0).ToList();
        return new SystemOptionsModel(null, options, save, () => { }, editSmtp, null, null, null, null, null,
            () => new bool[336], () => weekWithMaintenance, _ => { }, _ => { }, null, null, null);
    }

    [Fact]
    public void SmtpSettings_WithOAuth2_AreSavedAndReadBack()
    {
        var options = Bag.Of<IServerOptions>();
        options.ServerSettings.PrimaryPort = 2222;
        options.ServerSettings.SecondaryPort = 2223;
        var smtp = options.NotificationSettings.StoreSMTPSvrConfigEntry;
        smtp.ServerName = "mail.example";
        smtp.UseAuthentication = true;
        smtp.AuthenticationType = 2;
        smtp.LogonCredUsername = "ops@example";
        smtp.AuthenticationStatus = (int)Statuses.AuthenticationStatus.Authenticated;
        smtp.Authenticated = true;
        var saves = 0;

        var model = Open(options, dialog =>
        {
            Assert.Equal("ops@example", dialog.Username);
            Assert.Equal(Statuses.AuthenticationStatus.Authenticated, dialog.AuthenticationStatus);
            dialog.Server = "smtp.example";
            dialog.Username = "it@example";
            dialog.AuthenticationStatus = Statuses.AuthenticationStatus.Invalid;
            dialog.Authenticated = false;
            return true;
        }, () => ++saves > 0);
        model.CmdEditSmtp.Execute(null);
        model.CmdOK.Execute(null);

        Assert.Equal(1, saves);
        var reread = Open(options, null, () => true);
        Assert.Equal("smtp.example", reread.NotificationsServer);
        Assert.Equal("it@example", reread.NotificationsUsername);
        Assert.Equal(2, reread.NotificationsAuthenticationType);
        Assert.Equal((int)Statuses.AuthenticationStatus.Invalid, reread.NotificationsAuthenticationStatus);
        Assert.False(reread.NotificationsAuthenticated);
        Assert.True(reread.NotificationsAuthenticate);
    }

    [Fact]
    public void ScheduleGrid_BricksSetTheFlagOfTheModeShown()
    {
        var weekWithMaintenance = Enumerable.Range(0, 336).Select(i => i == 0).ToList();
        List<bool> runTimes = null, maintenance = null;
        var options = Bag.Of<IServerOptions>();
        options.ServerSettings.PrimaryPort = 2222;
        options.ServerSettings.SecondaryPort = 2223;
        var model = new SystemOptionsModel(null, options, () => true, () => { }, null, null, null, null, null, null,
            () => new bool[336], () => weekWithMaintenance, r => runTimes = r.ToList(), m => maintenance = m.ToList(), null, null, null);
        var changed = new List<string>();
        model.TimeArray[0].PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        model.TimeArray[1].Runtime = true;
        model.ScheduleMaintenance = true;
        Assert.True(model.TimeArray[0].Runtime);
        Assert.Contains("Runtime", changed);
        model.TimeArray[2].Runtime = true;
        model.CmdOK.Execute(null);

        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 336).Where(i => runTimes[i]));
        Assert.Equal(new[] { 0, 2 }, Enumerable.Range(0, 336).Where(i => maintenance[i]));
    }

    [Fact]
    public void SmtpDialog_SwitchedToOAuth2ByType_UsesSecureSmtpAndShowsTheOAuth2Area()
    {
        var dialog = new SystemOptionsSmtpModel(null, null) { Authenticate = true };
        var changed = new List<string>();
        dialog.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        dialog.AuthenticationType = 2;

        Assert.True(dialog.IsOAuth2);
        Assert.True(dialog.UseSecureSmtp);
        Assert.True(dialog.RequireSecureSmtp);
        Assert.Contains(nameof(SystemOptionsSmtpModel.OAuth2Area), changed);
        Assert.Contains(nameof(SystemOptionsSmtpModel.UseSecureSmtp), changed);
    }
}
