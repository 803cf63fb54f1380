#!/usr/bin/env bash
# Builds every project of the solution, then runs all tests: the net48 test assemblies under Mono
# (xunit console, in a virtual X display for WinForms), the net10.0 ones with dotnet test.
# Prints one closing line "N passed, N failed" with the totals of all test runs.
set -u
cd "$(dirname "$0")"
dotnet build ElreVia.sln -nologo -v:q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
passed=0; failed=0; log=$(mktemp)
for dll in tests/*/bin/*.Tests.dll; do
  [ -f "${dll%.dll}.runtimeconfig.json" ] && continue   # a net10.0 test assembly: run by dotnet test below
  # The files a test writes into the temp folder or the user's home (the documents folder, Mono's file dialog history)
  # stay in its own folder, made anew for each run: a test leaves nothing in a shared place that the program would see.
  own="$PWD/$(dirname "$dll")/run"; rm -rf "$own"; mkdir -p "$own/tmp" "$own/home"
  # WinForms needs an X display: each test assembly gets a fresh virtual one; an assembly whose
  # display could not be opened (an X server hiccup, not a test result) is run once more, and so is one
  # whose run hung after its tests (Mono can hang unloading the test domain when it aborts the timer thread).
  for try in 1 2; do
    HOME="$own/home" TMPDIR="$own/tmp" timeout 300 xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" "$dll" -nologo -noshadow > "$log" 2>&1
    if ! grep -aq "Could not open display" "$log" && grep -aqE "^\s+\S+\s+Total: [0-9]+" "$log"; then break; fi
  done
  cat "$log"
  # (grep -a: a dying X connection can leave binary bytes in the log)
  line=$(grep -aE "^\s+\S+\s+Total: [0-9]+" "$log" | tail -1)
  if [ -z "$line" ]; then failed=$((failed + 1)); echo "no result from $dll"; continue; fi
  t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
  f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); s=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
  passed=$((passed + t - f - s)); failed=$((failed + f + e))
done
for proj in tests/*/*.Tests.csproj; do
  grep -q "<TargetFramework>net10.0" "$proj" || continue
  dotnet test "$proj" --no-build -nologo > "$log" 2>&1; cat "$log"
  line=$(grep -E "(Passed|Failed)!.*Total:" "$log" | tail -1)
  if [ -z "$line" ]; then failed=$((failed + 1)); echo "no result from $proj"; continue; fi
  passed=$((passed + $(echo "$line" | sed -E 's/.*Passed: +([0-9]+).*/\1/')))
  failed=$((failed + $(echo "$line" | sed -E 's/.*Failed: +([0-9]+).*/\1/')))
done
rm -f "$log"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
