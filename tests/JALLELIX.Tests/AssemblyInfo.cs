using Xunit;

// The jobs share JallelixConf.Configuration and SqlHelper.Instance: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
