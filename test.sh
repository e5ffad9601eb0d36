#!/usr/bin/env bash
# Builds everything and runs every test project under Mono (under Xvfb, since the tests create controls).
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
for p in $(git ls-files '*.csproj'); do dotnet build "$p" -nologo -v q; done
fail=0; passed=0; failed=0
for t in $(cd tests && ls -d *.Tests | sed 's/\.Tests$//'); do
  out=tests/$t.Tests/bin/Debug/net48
  set +e
  runner=xunit.console.exe
  [ -f "$out/$runner" ] || runner=$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
  (cd "$out" && xvfb-run -a mono "$runner" $t.Tests.dll -noshadow -parallel none) | tee /tmp/$t.tests.log
  rc=${PIPESTATUS[0]}
  set -e
  [ "$rc" = 0 ] || fail=1
  line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" /tmp/$t.tests.log | tail -1)
  total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); f=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line"); e=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
  passed=$((passed + ${total:-0} - ${f:-0})); failed=$((failed + ${f:-0} + ${e:-0}))
done
echo "$passed passed, $failed failed"
exit $fail
