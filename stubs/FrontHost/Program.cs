// Stand-in of iikoFront: starts the plug-in and plays the host from commands on standard input.
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Host;

var front = new FrontServices();
PluginContext.Operations = front;
PluginContext.Notifications = front;
using var plugin = new Plugin.App.NewPayPlugin();
front.Buttons.ForEach(button => Console.WriteLine($"{front.Buttons.IndexOf(button) + 1}. {button.Caption}"));
front.PaymentSystems.ForEach(system => Console.WriteLine($"{system.PaymentSystemName}: {system.PaymentSystemKey}"));
var order = new Order();
PaymentDataContext context = null;
while (Console.ReadLine()?.Split(' ') is { } words && words[0] != "quit")
    try
    {
        if (words[0] == "menu")
            front.Buttons[int.Parse(words[1]) - 1].Press((new Empty(), new Empty()));
        if (words[0] == "session")
            front.OpenCafeSession();
        if (words[0] == "order")
            order = new Order(Enumerable.Range(0, words.Length / 2).Select(i => (IOrderRootItem)new OrderItem(words[2 * i + 1], decimal.Parse(words[2 * i + 2]))).ToArray());
        if (words[0] == "payscreen")
            front.NavigateToPaymentScreen(order);
        if (words[0] == "pay")
            context = front.Pay(front.PaymentSystems[0], order);
        if (words[0] == "return")
            front.Return(front.PaymentSystems[0], order, context);
        Console.WriteLine($"{words[0]}: {string.Join(", ", order.Payments)} {context?.CustomData}");
    }
    catch (Exception e)
    {
        Console.WriteLine($"{e.GetType().Name}: {e.Message}");
    }
