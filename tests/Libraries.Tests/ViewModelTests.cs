/*
 * Exercises the view model helpers: validation messages from data annotation attributes read
 * through the ViewModel indexer, typed message delivery from ParentViewModel to registered
 * children, the single-holder LockFile, and stopping PeriodicTask by cancellation. PersonViewModel
 * carries one attribute per check, and Child records every message it receives so deliveries can
 * be counted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GarreVex.Windows;
using GarreVex.Windows.Classes;
using GarreVex.Windows.ViewModelClasses;
using Xunit;

namespace Libraries.Tests
{
    public class ViewModelTests
    {
        class PersonViewModel : ViewModel
        {
            [Required(ErrorMessage = "Name is required")]
            public string Name { get; set; }

            [Range(0, 150, ErrorMessage = "Age out of range")]
            public int Age { get; set; }

            /// <summary>
            /// Two rules on one property; abcd breaks both, and the test accepts either message.
            /// </summary>
            [StringLength(3, ErrorMessage = "Code too long")]
            [RegularExpression("^[A-Z]*$", ErrorMessage = "Code in capitals")]
            public string Code { get; set; }
        }

        class Child : IChildViewModel
        {
            public List<IViewModelMessage> Received { get; } = new List<IViewModelMessage>();
            public void RecieveMessage(IViewModelMessage message) => Received.Add(message);
        }

        class OtherChild : Child { }

        [Fact]
        public void IndexerGivesTheValidationMessageOfTheProperty()
        {
            var viewModel = new PersonViewModel { Age = 200, Code = "abcd" };
            Assert.Equal("Name is required", viewModel["Name"]);
            Assert.Equal("Age out of range", viewModel["Age"]);
            Assert.Contains(viewModel["Code"], new[] { "Code too long", "Code in capitals" });

            viewModel.Name = "Ann";
            viewModel.Age = 30;
            // Once a property is valid, the indexer returns null for it.
            Assert.Null(viewModel["Name"]);
            Assert.Null(viewModel["Age"]);
        }

        [Fact]
        public void SendToReachesEveryChildOfThatType()
        {
            var parent = new ParentViewModel();
            // Sending before any child is registered must not throw.
            parent.SendTo<Child>(new ViewModelActionMessage(c => { }));

            var first = new Child();
            var other = new OtherChild();
            var second = new Child();
            parent.Register(other);
            parent.Register(first);
            parent.Register(second);

            var payload = new ViewModelPayloadMessage(42, "target");
            // OtherChild derives from Child, so it receives both messages, two in all, while each
            // plain Child receives one.
            parent.SendTo<OtherChild>(payload);
            parent.SendTo<Child>(new ViewModelActionMessage(c => { }));
            Assert.Equal(2, other.Received.Count);
            // The payload's content is an array with the target first and the value second, the
            // reverse of the constructor's order.
            Assert.Equal(new object[] { "target", 42 }, (object[])other.Received[0].MessageContent);
            Assert.Single(first.Received);
            Assert.Single(second.Received);
        }

        [Fact]
        public void LockFileAdmitsOneHolderAtATime()
        {
            // The first check creates the lock and succeeds, a second fails while it exists, and
            // deleting removes the file so the next check succeeds; the last delete leaves no lock
            // behind.
            Assert.True(LockFile.CheckLockFile());
            Assert.False(LockFile.CheckLockFile());
            LockFile.DeleteLockFile();
            Assert.False(File.Exists(LockFile.PathToLockFile));
            Assert.True(LockFile.CheckLockFile());
            LockFile.DeleteLockFile();
        }

        [Fact]
        public async Task PeriodicTaskRunsEachPeriodUntilCancelled()
        {
            var runs = 0;
            var cancel = new CancellationTokenSource();
            // Increments every 30 ms; Interlocked is used because the action may run on another
            // thread than the polling loop.
            var task = PeriodicTask.Run(() => Interlocked.Increment(ref runs), TimeSpan.FromMilliseconds(30), cancel.Token);
            var deadline = DateTime.Now.AddSeconds(10);
            // Polls until three runs or ten seconds, so a slow machine fails the assertion instead
            // of hanging.
            while (runs < 3 && DateTime.Now < deadline)
                await Task.Delay(20);
            cancel.Cancel();
            // Cancelling ends the task with OperationCanceledException or a subclass.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => task);
            var afterCancel = runs;
            Assert.True(afterCancel >= 3);
            // Waiting past several periods shows no run happened after cancellation.
            await Task.Delay(100);
            Assert.Equal(afterCancel, runs);
        }
    }
}
