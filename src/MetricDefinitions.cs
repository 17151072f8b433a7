using UnityEngine;

public class MetricDefinitions {

    private static int numRestarts = 0;
    private static int numContinues;

    //each time a Restart button is clicked
    public static void incRestarts() {
        numRestarts++;
        if (numRestarts >= 20) { //big
            GA.API.Design.NewEvent("Restart:20");
        } else if (numRestarts >= 10) { //medium
            GA.API.Design.NewEvent("Restart:10");
        } else if (numRestarts >= 5) { //small
            GA.API.Design.NewEvent("Restart:5");
        }
    }

    //each time a continue is used
    public static void incContinues() {
        // numContinues has no initializer but still starts at zero as a static int. The thresholds
        // work the same way as for restarts.
        numContinues++;
        if (numContinues >= 20) { //big
            GA.API.Design.NewEvent("Continue:20");
        } else if (numContinues >= 10) { //medium
            GA.API.Design.NewEvent("Continue:10");
        } else if (numContinues >= 5) { //small
            GA.API.Design.NewEvent("Continue:5");
        }
    }
}
