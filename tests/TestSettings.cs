// WinForms tests share one UI thread model under Mono: run test classes one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
